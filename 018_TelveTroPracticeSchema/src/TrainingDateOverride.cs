/*
 * A single shared clock: while Override holds a time, Now and Today report it instead of the
 * system clock, and setting Override to null returns them to the system clock.
 */
using System;

namespace TelveTro.PracticeSchema
{
  public class TrainingDateOverride
  {
    private static readonly TrainingDateOverride _instance = new TrainingDateOverride();

    private DateTime? _override;
    
    private TrainingDateOverride()
    {
    }

    public static TrainingDateOverride Instance
    {
      get
      {
        return _instance;
      }
    }

    public DateTime? Override
    {
      get
      {
        return _override;
      }
      set
      {
        // The stored value is one millisecond later than the one assigned, so after setting
        // 12:00:00 Override reads back 12:00:00.001.
        _override = value.HasValue ? value.Value.AddMilliseconds(1) : value;
      }
    }

    public DateTime Now
    {
      get
      {
        return Override.HasValue ? Override.Value : DateTime.Now;
      }
    }

    public DateTime Today
    {
      get
      {
        return Override.HasValue ? Override.Value.Date : DateTime.Today;
      }
    }
  }
}
