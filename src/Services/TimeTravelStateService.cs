/*
 * Holds persisted time-travel data: a target date stored as Unix time, a delta and a session
 * count. Each setter is guarded by Assert.InWriteMode. Two runtime-only values are left out of
 * JSON. The service reads the state handed to Init and falls back to defaults when none was given.
 */
using System;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
  public class TimeTravelState
  {
    [JsonProperty("date"), JsonConverter(typeof(UnixDateTimeConverter))]
    private DateTime targetDate = DateTime.MinValue;

    [JsonProperty("delta")]
    private int deltaTime;

    [JsonProperty("sessions")]
    private int sessionCount;

    [JsonIgnore]
    public DateTime TargetDate
    {
      get { return targetDate; }
      set
      {
        Assert.InWriteMode();
        targetDate = value;
      }
    }

    [JsonIgnore]
    public int DeltaTime
    {
      get { return deltaTime; }
      set
      {
        Assert.InWriteMode();
        deltaTime = value;
      }
    }

    [JsonIgnore]
    public int SessionCount
    {
      get { return sessionCount; }
      set
      {
        Assert.InWriteMode();
        sessionCount = value;
      }
    }

    /// <summary>
    /// Neither runtime property is serialized or guarded by write mode, so they can change at any
    /// time and reset on load.
    /// </summary>
    [JsonIgnore]
    public bool IsTravellingInTime { get; set; }

    [JsonIgnore]
    public int CurrentDeltaTime { get; set; }
  }

  public class TimeTravelStateService
  {
    private TimeTravelState state;

    public void Init(TimeTravelState state)
    {
      this.state = state;
    }

    public bool IsTravellingInTime()
    {
      return state != null && state.IsTravellingInTime;
    }

    public int GetSessionCount()
    {
      // Offset by one: a stored count of 2 returns 3. With no state it returns 0.
      return state == null ? 0 : state.SessionCount + 1;
    }

    public int GetDeltaTime()
    {
      // Returns the runtime CurrentDeltaTime, not the persisted DeltaTime.
      return state == null ? 0 : state.CurrentDeltaTime;
    }
  }
}
