/*
 * Connects MyDeck to the user-state list under the key "MyDeck", passing its SerDe through JSON in
 * both directions and delegating defaults to MyDeck.
 */
using Newtonsoft.Json.Linq;

namespace Solitaire
{
  public class MyDeckUserState : IUserState
  {
    #region IUserData

    public string SerialKey { get { return "MyDeck"; } }
    public JObject Serialize() { return JObject.FromObject(MyDeck.Serialize()); }

    public void Load(JObject data)
    {
      var serDe = data.ToObject<MyDeck.SerDe>();
      MyDeck.Load(serDe);
    }

    public void LoadDefault() { MyDeck.LoadDefault(); }

    #endregion
  }
}
