/*
 * Modal kinds run 1 to 4, so zero, the default, matches none.
 */
namespace Mana.Model.Induction
{
    public enum ModalType
    {
        RankmatchInduction = 1,
        EpisodeInduction,
        BrowserInduction,
        GachaInduction
    }
}
