/*
 * Footer bar that shows or hides its own game object and forwards back and menu clicks to
 * callbacks a caller assigns; both callbacks start as no-op delegates, so a click before
 * assignment does nothing.
 */
using Mana.Framework.GameComponent;
using System;

namespace Mana.GameComponent.Colosseum.UI.DeckSelect
{
  public class GachaSelectFooter : GameBehaviour
  {
    public Action onClickBack = (Action) (() => { });
    public Action onClickMenu = (Action) (() => { });

    public void Initialize()
    {
    }

    public void Show()
    {
      this.CachedGameObject.SetActive(true);
    }

    public void Hide()
    {
      this.CachedGameObject.SetActive(false);
    }

    public void OnBackClicked()
    {
      this.onClickBack();
    }

    public void OnMenuClicked()
    {
      this.onClickMenu();
    }

    public void OnMainClicked()
    {
    }
  }
}
