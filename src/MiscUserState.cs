/*
 * Saves and restores three unrelated player values under the JSON key "Misc": the gasha new-item
 * probability, whether the share reward was given, and the last game start date. Serialize copies
 * them into SerDe and Load writes them back. LoadDefault resets them when the save has no object
 * for this key.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Solitaire
{
  public class MiscUserState : IUserState
  {
    #region IUserData

    public string SerialKey { get { return "Misc"; } }

    public JObject Serialize()
    {
      return JObject.FromObject(new SerDe
      {
        DeckGashaNewItemProb = DeckGasha.NewItemProb.Value,
        ShareRewarded = CeremonyShare.HasRewarded,
        LastGameStartDate = AttendanceCounter.ForceGetLastGameStartDate().GetAsString(),
      });
    }

    public void Load(JObject data)
    {
      var serDe = data.ToObject<SerDe>();

      DeckGasha.NewItemProb.ForceSet(serDe.DeckGashaNewItemProb);
      CeremonyShare.HasRewarded = serDe.ShareRewarded;
      AttendanceCounter.ForceGetLastGameStartDate().SetWithString(serDe.LastGameStartDate);
    }

    public void LoadDefault()
    {
      DeckGasha.NewItemProb.ForceSet(Economy.DeckGashaNewProbBase);
      CeremonyShare.HasRewarded = false;
      AttendanceCounter.ForceGetLastGameStartDate().Delete();
    }

    /// <summary>
    /// Field names are also the JSON property names, so renaming a field makes Load miss that value
    /// in existing saves and leave it at its default.
    /// </summary>
    public struct SerDe
    {
      public float DeckGashaNewItemProb;
      public bool ShareRewarded;
      public string LastGameStartDate;
    }
    #endregion
  }
}
