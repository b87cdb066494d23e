// Stand-in for the outside library BELVARIA.Core (not served anywhere): the launcher (014)
// only constructs BELVARIA.Core.Zip, and calls none of its members.
namespace BELVARIA.Core
{
    public class Zip
    {
    }
}
