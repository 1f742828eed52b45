/*
 * Builds parameter dictionaries for purchase, resource, progress and design events and passes each
 * event to every registered provider, in registration order. Providers are added through
 * RegisterProvider. Init runs after injection and initializes only the providers already in the
 * list at that moment. Typed events pass an AnalyticsEventType plus a fixed name, while design
 * events go through the untyped LogEvent overload with a colon-joined name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TabTale;

namespace TabTale.Analytics
{
  public class AnalyticsService
  {
    /// <summary>
    /// Registration order decides the order in which providers receive each event and each Init
    /// call.
    /// </summary>
    private List<IAnalyticsProvider> providers = new List<IAnalyticsProvider>();

    public AnalyticsService()
    {
    }

    public void MoneyPurchase(string currency, int amount, string itemType, string itemId, string purchaseLocation)
    {
      // One dictionary instance is built per call, and that same instance is handed to every
      // provider.
      Dictionary<string, object> param = new Dictionary<string, object>
      {
        {"currency", currency},
        {"amount", amount},
        {"itemType", itemType},
        {"itemId", itemId},
        {"purchaseLocation", purchaseLocation}
      };

      foreach (IAnalyticsProvider provider in providers)
      {
        provider.LogEvent(AnalyticsEventType.MoneyPurchase, "MoneyPurchase", param);
      }
    }

    public void GainedResources(string resourceName, float amount, string itemType, string itemId)
    {
      Dictionary<string, object> param = new Dictionary<string, object>
      {
        {"resourceName", resourceName},
        {"amount", amount},
        {"itemType", itemType},
        {"itemId", itemId}
      };

      foreach (IAnalyticsProvider provider in providers)
      {
        provider.LogEvent(AnalyticsEventType.GainedResources, "GainedResources", param);
      }
    }

    public void LostResources(string resourceName, float amount, string itemType, string itemId)
    {
      Dictionary<string, object> param = new Dictionary<string, object>
      {
        {"resourceName", resourceName},
        {"amount", amount},
        {"itemType", itemType},
        {"itemId", itemId}
      };

      foreach (IAnalyticsProvider provider in providers)
      {
        provider.LogEvent(AnalyticsEventType.LostResources, "LostResources", param);
      }
    }

    /// <summary>
    /// LogProgress drops optional levels that are null or empty, and adds value only when it has
    /// one.
    /// </summary>
    public void ProgressFailed(string param1, string param2 = "", string param3 = "", int? value = null)
    {
      LogProgress("failed", param1, param2, param3, value);
    }

    public void ProgressCompleted(string param1, string param2 = "", string param3 = "", int? value = null)
    {
      LogProgress("completed", param1, param2, param3, value);
    }

    public void ProgressStarted(string param1, string param2 = "", string param3 = "", int? value = null)
    {
      LogProgress("started", param1, param2, param3, value);
    }

    public void LogDesignEvent(string category, string subCategory = "", string outcome = "", float? value = null)
    {
      Dictionary<string, object> eventParams = new Dictionary<string, object>();

      // Only a non-null value is recorded, so an event without one carries an empty dictionary.
      if (value != null)
      {
        eventParams["value"] = value.Value;
      }

      // The name depth follows the parts given: ("Level", "Boss", "Win") logs "Level:Boss:Win",
      // while an empty subCategory logs just "Level" and ignores outcome.
      if (String.IsNullOrEmpty(subCategory))
      {
        LogEvent(category, eventParams);
      }
      else
      {
        if (String.IsNullOrEmpty(outcome))
        {
          LogEvent(category + ":" + subCategory, eventParams);
        }
        else
        {
          LogEvent(category + ":" + subCategory + ":" + outcome, eventParams);
        }
      }
    }

    /// <summary>
    /// Runs after injection, so providers registered later are not initialized by this method.
    /// </summary>
    [PostConstruct]
    public void Init()
    {
      foreach (IAnalyticsProvider provider in providers)
      {
        provider.Init();
      }
    }

    public void LogEvent(string eventName, Dictionary<string, object> eventParams)
    {
      foreach (IAnalyticsProvider provider in providers)
      {
        provider.LogEvent(eventName, eventParams);
      }
    }

    public void RegisterProvider(IAnalyticsProvider provider)
    {
      providers.Add(provider);
    }

    private void LogProgress(string progressStatus, string param1, string param2 = "", string param3 = "", int? value = null)
    {
      // progressStatus is stored under progressionStatus, and param1 is stored under progression01
      // even when empty.
      Dictionary<string, object> param = new Dictionary<string, object>
      {
        {"progressionStatus", progressStatus},
        {"progression01", param1}
      };

      // i numbers the next free slot so the levels stay contiguous: with param2 empty and param3
      // "B", "B" lands in progression02, not progression03.
      int i = 2;
      if (!string.IsNullOrEmpty(param2))
      {
        param["progression0" + i] = param2;
        ++i;
      }

      if (!string.IsNullOrEmpty(param3))
      {
        param["progression0" + i] = param3;
        ++i;
      }

      if (value != null)
      {
        param["value"] = value.Value;
      }

      foreach (IAnalyticsProvider provider in providers)
      {
        provider.LogEvent(AnalyticsEventType.Progress, "Progress", param);
      }
    }
  }
}
