/*
 * Maps each permission to its new state, and the dictionary allows at most one entry per
 * permission.
 */
using System.Collections.Generic;

namespace Dratavo.ServiceClients.Contracts {
	public class ModifyGroupRolePermissionsRequest {
		public Dictionary<GroupPermissions, GroupPermissionState> PermissionsChanges {
			get;
			set;
		}
	}
}
