/*
 * Starts the Blazor WebAssembly app. It mounts the routes component and the head outlet, registers
 * services through AddServices, builds the host, awaits the global state initializer and then
 * runs. AddServices registers every service as a singleton. Each paired class is added once, and
 * its interfaces resolve to that object, so every name of a service shares one instance.
 */
using Extensions.Services.AppInitializer;
using Extensions.Services.AppState;
using Extensions.Services.GlobalState;
using Extensions.Services.GlobalStateInitializer;
using Extensions.Services.Platform;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using mireRa.Shared.Services;
using nortetix.UI;
using pE.Services.AppInitializer;
using pE.Services.AppState;
using pE.Services.Authentication;
using pE.Services.Dam;
using pE.Services.GlobalState;
using pE.Services.LocalNotification;
using pE.Services.Platform;
using pE.Services.SqLite;
using pE.Services.Store;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
// #app and head::after are CSS selectors for the place in the host page where each root component
// is rendered.
builder.RootComponents.Add<mireRa.Shared.Routes>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

Program.AddServices(builder.Services, builder.HostEnvironment.BaseAddress);

var host = builder.Build();
// Needs the built host's services, so it comes after Build. It is awaited before RunAsync, so the
// state is ready when rendering starts.
await new GlobalStateInitializer(host.Services).InitializeAsync();
await host.RunAsync();

public partial class Program
{
    /// <summary>
    /// Every service the parts inject, one object for each interface pair; the tests register
    /// through this method too.
    /// </summary>
    public static void AddServices(IServiceCollection services, string baseAddress)
    {
        // Relative request paths resolve against the address the app was loaded from.
        services.AddSingleton(sp => new HttpClient { BaseAddress = new Uri(baseAddress) });
        services.AddNortetixUI();

        // The interfaces resolve to the concrete singleton instead of registering the class again.
        // TasksService takes IAppState and TasksForm injects IAppStateBase, and both get the same
        // AppState.
        services.AddSingleton<GlobalState>();
        services.AddSingleton<IGlobalState>(sp => sp.GetRequiredService<GlobalState>());
        services.AddSingleton<IGlobalStateBase>(sp => sp.GetRequiredService<GlobalState>());
        services.AddSingleton<Platform>();
        services.AddSingleton<IPlatform>(sp => sp.GetRequiredService<Platform>());
        services.AddSingleton<IPlatformBase>(sp => sp.GetRequiredService<Platform>());
        services.AddSingleton<AppState>();
        services.AddSingleton<IAppState>(sp => sp.GetRequiredService<AppState>());
        services.AddSingleton<IAppStateBase>(sp => sp.GetRequiredService<AppState>());
        services.AddSingleton<AppInitializer>();
        services.AddSingleton<IAppInitializer>(sp => sp.GetRequiredService<AppInitializer>());
        services.AddSingleton<IAppInitializerBase>(sp => sp.GetRequiredService<AppInitializer>());

        // One IndexedDbTableStore answers both ITableStore and ISqLiteBase, so code asking for
        // either gets this store.
        services.AddSingleton<IndexedDbTableStore>();
        services.AddSingleton<ITableStore>(sp => sp.GetRequiredService<IndexedDbTableStore>());
        services.AddSingleton<ISqLiteBase>(sp => sp.GetRequiredService<IndexedDbTableStore>());
        services.AddSingleton<CaseHandler>();
        services.AddSingleton<IDamBase, Dam>();
        services.AddSingleton<ILocalNotification, WebLocalNotification>();
        services.AddSingleton<TasksService>();
        services.AddSingleton<TodoService>();

        services.AddAuthorizationCore();
        services.AddCascadingAuthenticationState();
        services.AddSingleton<IAuthenticationBase, WebAuthentication>();
        services.AddSingleton<AppAuthenticationStateProvider>();
        // Same pattern: AuthenticationStateProvider is the AppAuthenticationStateProvider
        // singleton, which the cascading authentication state reads.
        services.AddSingleton<AuthenticationStateProvider>(sp => sp.GetRequiredService<AppAuthenticationStateProvider>());
    }
}
