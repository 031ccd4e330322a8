/*
 * Fills an in-game yes/no panel for the auto-complete prompt with a localized message and button
 * texts. Its click handlers forward the answer to the game manager.
 */
namespace Solitaire
{
    public static class InGameYesNoFactory
    {
        public static void DecorateAutoComplete(InGameYesNoPanel panel)
        {
            panel.Message.text = GameText.Get("ingame_popup_autocomplete");
            panel.YesLabel.text = GameText.Get("ingame_popup_yes");
            panel.NoLabel.text = GameText.Get("ingame_popup_no");

            panel.YesButton.SetOnClick(
                () =>
                {
                    // Looked up at click time, so the answer goes to whichever manager is current
                    // then and is dropped if there is none.
                    GameManager gm = GameManager.Cur;
                    if (gm != null)
                    {
                        gm.OnClickAutoCompleteYes();
                    }
                }
            );

            panel.NoButton.SetOnClick(
                () =>
                {
                    GameManager gm = GameManager.Cur;
                    if (gm != null)
                    {
                        gm.OnClickAutoCompleteNo();
                    }
                }
            );
        }
    }
}
