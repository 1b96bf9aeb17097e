// Stand-in for the outside services (Halo PSA, Pax8, Ingram Micro, Twilio): their records are
// loaded from sampledata.json at start and changed in memory by what the program sends them.
namespace ApiServer;

public partial class SampleData
{
}
