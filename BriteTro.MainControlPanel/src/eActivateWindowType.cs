/*
 * Enumerates three ordered window size levels.
 */
namespace BriteTro.MainControlPanel
{
    public enum eActivateWindowType
    {
        Small = 0,
        /// <summary>
        /// Middle and Large take the implicit values 1 and 2.
        /// </summary>
        Middle,
        Large
    }
}
