// Add-in view of the player add-in (UserVLCControl): 009's IAddInControl with the add-in's own WinForms control.
using System.AddIn.Pipeline;
using System.Windows.Forms;

namespace DORSAZA.AddInViews
{
    [AddInBase]
    public interface IAddInPlayer
    {
        void Play(string[] mrlList, string[] options, bool flagAutoPlay, bool flagPS);
        void Play(string[] mrlList, string[] options);
        void Play();
        void Stop();
        void Pause();
        void FastForward();
        void Rewind();
        void Fast();
        void Slower();
        void SnapShot(string file, uint width, uint height);
        int Speed { get; }
        float Rate { get; set; }
        int Position { get; set; }
        long Length { get; }
        string Title { get; set; }
        Control GetControl();
    }
}
