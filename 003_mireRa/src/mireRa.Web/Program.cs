using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using nortetix.UI;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<P11Toast>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

Program.AddServices(builder.Services, builder.HostEnvironment.BaseAddress);

var host = builder.Build();
await host.RunAsync();

public partial class Program
{
    /// <summary>
    /// Every service the parts inject; the tests register through this method too.
    /// </summary>
    public static void AddServices(IServiceCollection services, string baseAddress)
    {
        services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(baseAddress) });
        services.AddNortetixUI();
    }
}
