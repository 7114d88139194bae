namespace Mana.GameComponent.Story.UI {
    ////////////////////////////////////////////////////////////////////////////////
    // ViewState
    //   story component global display state
    //
    public class ViewState {
        // display state specifier
        public enum DisplayState {
            Init,
            NormalWorldSelect,   // select normal world
            EventEpisodeSelect,  // select event
            EventWorldSelect,    // select event world
            NormalStageSelect,   // select normal stage
            EventStageSelect,    // select event stage
            DeckSelect,          // select deck for attack to stage
        }
    }
}
