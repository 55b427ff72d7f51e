/*
 * Initializes global state from a root service provider: InitializeAsync opens a new DI scope,
 * resolves IGlobalStateBase within it and awaits EnsureInitializedAsync before the scope ends.
 */
using Extensions.Services.AppState;
using Microsoft.Extensions.DependencyInjection;
using pE.Services.GlobalState;

namespace Extensions.Services.GlobalStateInitializer {
    public class GlobalStateInitializer {
        private readonly IServiceProvider _provider;

        public GlobalStateInitializer(IServiceProvider provider) {
            _provider = provider;
        }

        public async Task InitializeAsync() {
            // Scoped services can be resolved here; the scope and what it created are disposed
            // when the method returns.
            using var scope = _provider.CreateScope();

            var globalState = scope.ServiceProvider.GetRequiredService<IGlobalStateBase>();
            await globalState.EnsureInitializedAsync();
        }
    }
}
