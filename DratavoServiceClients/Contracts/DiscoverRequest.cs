/*
 * Describes a group search as query text plus optional filters, paging and sort settings.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class DiscoverRequest {
		public string Query {
			get;
			set;
		}

		/// <summary>
		/// Nullable members like this one can be left null, which is distinct from sending zero or
		/// false.
		/// </summary>
		public int? PageNumber {
			get;
			set;
		}

		public int? PageSize {
			get;
			set;
		}

		public string GroupTitle {
			get;
			set;
		}

		public string OwnerUsername {
			get;
			set;
		}

		public int? MinMemberCount {
			get;
			set;
		}

		public int? MaxMemberCount {
			get;
			set;
		}

		public GroupSearchTag[] Tags {
			get;
			set;
		}

		public bool? IsPublic {
			get;
			set;
		}

		public int[] Games {
			get;
			set;
		}

		public DiscoverSortType? SortType {
			get;
			set;
		}

		public bool? SortAscending {
			get;
			set;
		}

		public bool? IsFeatured {
			get;
			set;
		}

		public bool? IsStreaming {
			get;
			set;
		}

		/// <summary>
		/// Unlike most filters here this is a plain bool, so it always has a value and defaults to
		/// false.
		/// </summary>
		public bool IncludeInappropriateContent {
			get;
			set;
		}

		public GroupSubType? SubType {
			get;
			set;
		}
	}
}
