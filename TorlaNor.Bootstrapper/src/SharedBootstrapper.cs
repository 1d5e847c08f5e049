using Microsoft.Extensions.DependencyInjection;
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.Bootstrapper;

public static class SharedBootstrapper
{
    /// <summary>
    /// Registers what the app heads share beyond their own registrations: the progress dialog
    /// contract, served by the app's single dialog service.
    /// </summary>
    public static MauiAppBuilder UseSharedBootstrapper(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IProgressDialogService>(serviceProvider => serviceProvider.GetRequiredService<IDialogService>());
        return builder;
    }
}
