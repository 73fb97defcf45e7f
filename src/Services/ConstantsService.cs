/*
 * Holds game-wide constants parsed from one JSON node. Init fills a table of A/B coefficients for
 * each speedup cost formula type, then deserializes the currency, energy, hint and tutorial
 * sections with Json.NET. Json.NET parses each section from the text that the node's ToString
 * returns. Init must run before any lookup or property read, because until then the table is empty
 * and the properties are null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class ConstantsService
    {
        public class SpeedupCostFormulaConstant
        {
            public float A;
            public float B;
        }

        /// <summary>
        /// Filled only by AddSpeedupConstants; a second Init call would throw from Dictionary.Add
        /// on the duplicate key.
        /// </summary>
        private readonly Dictionary<IsoItemConfig.SpeedupCostFormulaType, SpeedupCostFormulaConstant> speedupFormulaConstants =
            new Dictionary<IsoItemConfig.SpeedupCostFormulaType, SpeedupCostFormulaConstant>();

        public virtual CurrencyContantsConfig CurrencyContantsConfig { get; private set; }
        public virtual EnergyConstantsConfig EnergyConstantsConfig { get; private set; }
        public HintConstantsConfig HintConstantsConfig { get; private set; }
        public TutorialConstantConfig TutorialConstantConfig { get; private set; }

        public void Init(JSONNode json)
        {
            AddSpeedupConstants(json["speedup"]);
            CurrencyContantsConfig = JsonConvert.DeserializeObject<CurrencyContantsConfig>(json["currency"].ToString());
            EnergyConstantsConfig = JsonConvert.DeserializeObject<EnergyConstantsConfig>(json["energy"].ToString());
            HintConstantsConfig = JsonConvert.DeserializeObject<HintConstantsConfig>(json["hint"].ToString());
            TutorialConstantConfig = JsonConvert.DeserializeObject<TutorialConstantConfig>(json["tutorial"].ToString());
        }

        public SpeedupCostFormulaConstant GetSpeedupCostFormulaConstant(IsoItemConfig.SpeedupCostFormulaType formulaType)
        {
            // Throws KeyNotFoundException if Init has not yet loaded the requested type.
            return speedupFormulaConstants[formulaType];
        }

        private void AddSpeedupConstants(JSONNode config)
        {
            AddSpeedupCostFormulaConstant(config, IsoItemConfig.SpeedupCostFormulaType.Cheap);
            AddSpeedupCostFormulaConstant(config, IsoItemConfig.SpeedupCostFormulaType.Building);
        }

        private void AddSpeedupCostFormulaConstant(JSONNode config, IsoItemConfig.SpeedupCostFormulaType formulaType)
        {
            // Cheap reads the "timer_cheap" section and Building reads "timer_building".
            string speedupCostFormulaJson =
                config[IsoItemConfig.SpeedupCostFormulaTypeConverter.GetSpeedupFormulaTypeConfigName(formulaType)].ToString();
            speedupFormulaConstants.Add(formulaType,
                JsonConvert.DeserializeObject<SpeedupCostFormulaConstant>(speedupCostFormulaJson));
        }
    }
}
