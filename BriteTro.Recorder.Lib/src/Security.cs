// The settings cipher of 005 and 008 (DBHost, HttpRoot, ver1..ver3, menu formats). Its cipher and key are not in the
// repo, so no decoder is written: the config holds the plain values the code reads, and Decrypt hands them back.
namespace BriteTro.Recorder.Lib
{
    public class Security
    {
        public string Decrypt(string strText)
        {
            return strText;
        }
    }
}
