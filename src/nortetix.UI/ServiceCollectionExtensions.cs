using Microsoft.Extensions.DependencyInjection;
using nortetix.UI.Services;

namespace nortetix.UI
{
    /// <summary>
    /// Registration of the library's services.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers IThemeService, IToastService, IMessageBoxService and EventStateService (one
        /// scoped object for both EventStateService and IEventStateService).
        /// </summary>
        public static IServiceCollection AddNortetixUI(this IServiceCollection services)
        {
            services.AddScoped<IThemeService, ThemeService>();
            services.AddScoped<EventStateService>();
            services.AddScoped<IEventStateService>(sp => sp.GetRequiredService<EventStateService>());
            services.AddScoped<IToastService, ToastService>();
            services.AddScoped<IMessageBoxService, MessageBoxService>();
            return services;
        }
    }
}
