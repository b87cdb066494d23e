using System;

namespace AVM600.ConstantsAndTypes
{
    /// <summary>
    /// One card tag as the web sends it through Remoting. Each day's authority is "begin~end" in
    /// hours; AVMID is the reader's address.
    /// </summary>
    [Serializable]
    public class AvRFIDTag
    {
        public string UserID { get; set; }
        public string AVMID { get; set; }
        public string MonAuthorityStr { get; set; }
        public string TuesAuthorityStr { get; set; }
        public string WedAuthorityStr { get; set; }
        public string ThurAuthorityStr { get; set; }
        public string FriAuthorityStr { get; set; }
        public string SatAuthorityStr { get; set; }
        public string SunAuthorityStr { get; set; }
        public bool IsIronDoor { get; set; }
        public bool IsLight1 { get; set; }
        public bool IsLight2 { get; set; }
        public string Password { get; set; }
    }
}
