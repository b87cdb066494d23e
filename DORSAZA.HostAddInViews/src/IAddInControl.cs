/*
 * Declares a player the host drives. Play takes optional lists of mrl strings and options,
 * transport calls step through the media, and Speed, Rate, Position and Length report or move
 * playback.
 */
using System.Windows.Forms.Integration;

namespace DORSAZA.HostAddInViews
{
    public interface IAddInControl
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
        void SnapShot(string file,uint width,uint height);
        int Speed { get; }
        float Rate { get; set; }
        int Position { get; set; }
        long Length { get; }
        string Title { get; set; }
        ElementHost GetControl();
    }
}
