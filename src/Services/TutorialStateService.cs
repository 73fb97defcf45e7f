/*
 * Persists tutorial progress: the current step name, three has-seen flags and an energy-discount
 * funnel stage, serialized under short JSON keys. Every setter calls Assert.InWriteMode, so each
 * write below must happen in write mode. TutorialStateService wraps the single TutorialState
 * passed to Init, and every method dereferences it, so Init must run first. The SetHasSeen methods
 * can only set their flags to true. The step and the funnel stage accept any value.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Tutorial;

namespace Alsanor.Adv5.Services
{
  public class TutorialState
  {
    /// <summary>
    /// An empty step means no tutorial is running, which is the default for a new or key-less
    /// state.
    /// </summary>
    [JsonProperty("step"), DefaultValue("")]
    private string currentStep = string.Empty;

    /// <summary>
    /// The seen flags default to true, so a state without these keys treats those tutorials as
    /// already seen.
    /// </summary>
    [JsonProperty("photobook"), DefaultValue(true)]
    private bool hasSeenPhotobookTutorial = true;

    [JsonProperty("pinch_to_zoom"), DefaultValue(true)]
    private bool hasSeenPinchToZoomTutorial = true;

    [JsonProperty("landmark"), DefaultValue(true)]
    private bool hasSeenLandmarkTutorial = true;

    /// <summary>
    /// Starts at HasSeenTutorial both when new and when the key is missing from JSON.
    /// </summary>
    [JsonProperty("energy_discount"), DefaultValue(FunnelEnergyDiscountState.HasSeenTutorial)]
    private FunnelEnergyDiscountState energyDiscountState = FunnelEnergyDiscountState.HasSeenTutorial;

    [JsonIgnore]
    public string CurrentStep
    {
      get { return currentStep;}
      set
      {
        Assert.InWriteMode();
        currentStep = value;
      }
    }

    [JsonIgnore]
    public bool HasSeenPhotobookTutorial
    {
      get { return hasSeenPhotobookTutorial;}
      set
      {
        Assert.InWriteMode();
        hasSeenPhotobookTutorial = value;
      }
    }

    [JsonIgnore]
    public bool HasSeenPinchToZoomTutorial
    {
      get { return hasSeenPinchToZoomTutorial;}
      set
      {
        Assert.InWriteMode();
        hasSeenPinchToZoomTutorial = value;
      }
    }

    [JsonIgnore]
    public bool HasSeenLandmarkTutorial
    {
      get { return hasSeenLandmarkTutorial;}
      set
      {
        Assert.InWriteMode();
        hasSeenLandmarkTutorial = value;
      }
    }

    [JsonIgnore]
    public FunnelEnergyDiscountState EnergyDiscountState
    {
      get { return energyDiscountState;}
      set
      {
        Assert.InWriteMode();
        energyDiscountState = value;
      }
    }
  }

  public class TutorialStateService
  {
    private TutorialState state;

    [Inject]
    public IScheduler Scheduler { private get; set; }

    public void Init(TutorialState state)
    {
      this.state = state;
    }

    /// <summary>
    /// True only for a non-empty step. Example: UpdateStep("") or UpdateStep(null) makes this
    /// return false.
    /// </summary>
    public virtual bool IsInTutorial()
    {
      return !string.IsNullOrEmpty(state.CurrentStep);
    }

    /// <summary>
    /// Goes through the property setter, so the write-mode assert applies here too.
    /// </summary>
    public void UpdateStep(string step)
    {
      state.CurrentStep = step;
    }

    public virtual string GetCurrentStep()
    {
      return state.CurrentStep;
    }

    public bool HasSeenPhotobookTutorial()
    {
      return state.HasSeenPhotobookTutorial;
    }

    public void SetHasSeenPhotobookTutorial()
    {
      state.HasSeenPhotobookTutorial = true;
    }

    public bool HasSeenLandmarkTutorial()
    {
      return state.HasSeenLandmarkTutorial;
    }

    public void SetHasSeenLandmarkTutorial()
    {
      state.HasSeenLandmarkTutorial = true;
    }

    public bool HasSeenPinchToZoomTutorial()
    {
      return state.HasSeenPinchToZoomTutorial;
    }

    public void SetHasSeenPinchToZoomTutorial()
    {
      state.HasSeenPinchToZoomTutorial = true;
    }

    public FunnelEnergyDiscountState GetEnergyDiscountState()
    {
      return state.EnergyDiscountState;
    }

    /// <summary>
    /// Unlike the flag setters, this can move the funnel stage to any value, including back to an
    /// earlier one.
    /// </summary>
    public void SetEnergyDiscountState(FunnelEnergyDiscountState funnelState)
    {
      state.EnergyDiscountState = funnelState;
    }
  }
}
