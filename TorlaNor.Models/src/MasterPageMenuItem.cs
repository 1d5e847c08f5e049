namespace TorlaNor.Models;

/// <summary>
/// One entry of the side menu of the master page: its title, an optional tag to find it by, whether
/// it can be tapped, and what a tap runs.
/// </summary>
public class MasterPageMenuItem
{
    public string Title { get; set; }

    public string Tag { get; set; }

    public bool IsMenuItemEnabled { get; set; } = true;

    public Func<Task> OnMenuItemClickedAction { get; set; }
}
