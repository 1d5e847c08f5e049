using TorlaNor.Common.Maui.Gui;

namespace TorlaNor.Views.TuningPro;

public partial class SmartCarProfileSettingsPage : BaseContentPage
{
}
