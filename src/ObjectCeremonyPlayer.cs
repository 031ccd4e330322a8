/*
 * Plays an object ceremony. It uses the object layout for the aspect and plays the deck item's
 * object ceremony under the shared root, passing the game mod along.
 */
namespace Solitaire
{
	public class ObjectCeremonyPlayer : CardAndObjectCeremonyPlayer
	{
		public ObjectCeremonyPlayer(GameManager gm) : base(gm)
		{
		}

		protected override CardAndObjectCeremonyLayout MakeLayout(CeremonyKey key, ScreenAspect aspect)
		{
			return CardAndObjectCeremonyLayout.MakeObject(aspect);
		}

		protected override void DoPlay(CeremonyKey key, GameMod mod)
		{
			ObjectCeremonies.Play(Root, key.DeckItemKey, mod);
		}
	}
}
