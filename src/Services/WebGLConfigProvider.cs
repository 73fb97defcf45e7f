using UnityEngine;
using Alsanor.Services.ConfigServiceV2;
using Alsanor.Services.Core.Storage;
using Alsanor.Services.ConfigService;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Supplies the SBS config service for WebGL builds. It builds an SbsConfigService from the
    /// current environment's game id and public key, the Facebook id as the player id, and the
    /// major.minor.0 config version, together with WebGL storage and validation.
    /// </summary>
    public class WebGLConfigProvider : SBSConfigProvider
    {
        [Inject]
        public IFacebookService FacebookService { private get; set; }

        override protected ISbsConfigService CreateService()
        {
            AppEnvironment appEnv = AppEnvironment.GetCurrent ();
            string gameID = appEnv.SBSGameId;
            // GetConfigVersion drops the patch number, so 2.3.5 asks for config version "2.3.0",
            // the same as every 2.3 build.
            string versionNumber = this.ClientConfigService.GetConfigVersion();
            return new SbsConfigService(
                networking: Alsanor.Services.SBS.SBS.Networking,
                gameID: gameID,
                playerID: this.FacebookService.FacebookId(),
                versionNumber: versionNumber,
                publicKey: appEnv.SBSPublicKey,
                storage: new WebGLSbsStorage(),
                validation: new WebGLSbsConfigValidation()
            );
        }
    }
}
