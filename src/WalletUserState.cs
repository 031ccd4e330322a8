using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Solitaire
{
    public class WalletUserState : IUserState
    {
        public string SerialKey
        {
            get { return "Wallet"; }
        }

        public JObject Serialize()
        {
            return JObject.FromObject(new SerDe()
            {
                Money = Wallet.Money
            });
        }

        public void Load(JObject data)
        {
            var obj = data.ToObject<SerDe>();
            Wallet.ForceSet(obj.Money);
        }

        public void LoadDefault()
        {
            Wallet.ForceSet((Money)100); // 초기 냥카드.
        }

        struct SerDe
        {
            public Money Money;
        }
    }
}
