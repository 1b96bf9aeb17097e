/*
 * Role names as constants; == compares strings ordinally and case-sensitively, so stored role
 * strings must match exactly.
 */
namespace BillingBotWasm.Shared.Enums
{
    public static class Role
    {
        public const string Admin = "Admin";
        public const string Tenant = "Tenant";
        public const string User = "User";
        public const string Employee = "Employee";
        public const string NewTenant = "NewTenant";
        public const string SuperAdmin = "SuperAdmin";        
    }
}
