// Stand-in store: the program's own records (tenants, companies, integrations, ...) kept in memory
// for the life of the server. Each part of the server adds its records in its own partial file.
namespace ApiServer;

public partial class Store
{
    public readonly object Lock = new();
}
