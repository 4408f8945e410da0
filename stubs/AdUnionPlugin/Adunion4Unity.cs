// Stand-in for the ads SDK (AdUnionPlugin): see README.
namespace AdUnionPlugin
{
    public partial class Adunion4Unity
    {
    }
}
