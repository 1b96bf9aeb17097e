/*
 * Claim-type names for reading a user's email, subject id, name and user name from tokens.
 */
namespace BillingBotWasm.Shared
{
    public static class Claims
    {
        public const string Email = "emails";
        public const string UserId = "sub";
        public const string Name = "name";
        public const string UserName = "user_name";
    }
}
