// Stand-in for WindowsFormsIntegration (ElementHost), which Mono lacks: a plain Control so that
// types naming ElementHost load under Mono. It hosts no WPF content.
using System.Reflection;
using System.Windows.Forms;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
    }
}
