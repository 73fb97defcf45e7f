/*
 * Adapts the tracking service for WebGL. It registers the WebGL default provider before the base
 * game-state setup, then sends a "send" call followed by a "pgr" call. Each of the two calls gets
 * its own default provider, added just before Track and removed right after.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class WebGLTrackingService : SBSTrackingService
    {
		public WebGLTrackingService()
        {
        }

        [Inject]
        public MetaStateService MetaStateService { private get; set; }
        
        public override void GameStateInitialized()
        {
            WebGLDefaultParameterProvider defaultProvider = InjectionFactory.Create<WebGLDefaultParameterProvider>(); 
            AddDefaultParameterProvider(defaultProvider);

            // Runs after the WebGL provider is added, and must finish before the tracking calls
            // below, because it registers the "send" custom provider they use.
            base.GameStateInitialized();

            // The session end is sent before the session start.
            TrackSessionEnd();
            TrackSessionStart();
        }

        private void TrackSessionEnd()
        {
			var endProvider = new WebGLSessionEndParameterProvider(MetaStateService.LastModifiedTimestamp()); 
			AddDefaultParameterProvider(endProvider); 
			Track("send");
			// Removed right after the call, so this provider is registered only while the one
			// Track call runs.
			RemoveDefaultParameterProvider(endProvider);
        }

        private void TrackSessionStart()
        {
			var startProvider = new WebGLSessionStartParameterProvider();
			AddDefaultParameterProvider(startProvider);
            Track("pgr");

			RemoveDefaultParameterProvider(startProvider);
		}
    }
}
