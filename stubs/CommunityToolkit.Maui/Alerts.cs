// Stand-in for the MAUI Community Toolkit's alerts namespace: the app shows no toast, a file only
// names the namespace (using), so it holds one empty type.
namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
    }
}
