using System;
using System.Collections.Generic;

namespace Dratavo.ServiceClients.Contracts {
	public class GroupRoleDetails {
		/// <summary>
		/// The role being described
		/// </summary>
		public GroupRoleNotification Role {
			get;
			set;
		}

		/// <summary>
		/// The effective permission state for the given role. This is a bitmask
		/// </summary>
		public Dictionary<Guid, long> EffectivePermissions {
			get;
			set;
		}

		public Dictionary<Guid, Dictionary<GroupPermissions, GroupPermissionState>> Permissions {
			get;
			set;
		}
	}
}
