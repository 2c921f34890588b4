// Stand-in for the program's link to its licensing service, which can't be had here. It always
// refuses: no key, file, setting, date or argument makes it accept, and MyLicense stays null.
namespace BelveNia
{
    public class TLLInterface
    {
        public LicenseInfo MyLicense { get; private set; }

        public bool IsLicenseValid(ref string msg)
        {
            msg = "No valid licence was found.";
            return false;
        }
    }

    public class LicenseInfo
    {
        public string Restrictions { get; }
    }
}
