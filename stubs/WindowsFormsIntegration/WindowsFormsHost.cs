// Stand-in for WindowsFormsIntegration's WindowsFormsHost, which Mono lacks: a plain holder of the WinForms control
// that the add-in-side adapters (007) put in it. It is no WPF element.
namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost : IDisposable
    {
        public Control Child { get; set; }

        public void Dispose() { }
    }
}
