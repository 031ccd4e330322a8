/*
 * Saves the wallet under the key Wallet as a JSON object with one Money field, converting through
 * the private SerDe struct.
 */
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
            // Loading goes through ForceSet, so restored money neither marks an upload nor runs
            // achievement checks.
            var serDe = data.ToObject<SerDe>();
            Wallet.ForceSet(serDe.Money);
        }

        public void LoadDefault()
        {
            Wallet.ForceSet(Economy.InitialMoney); // 초기 냥카드.
        }

        struct SerDe
        {
            public Money Money;
        }
    }
}
