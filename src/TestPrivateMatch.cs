/*
 * A test scene for a two-player private match: on start it builds a realtime network connection,
 * registers itself as the delegate of the prepare-battle message handler, and connects. After
 * connecting, the player either creates a hidden two-player room named from the current time and
 * shows that name, or types a name into an input panel to join one. Network errors, failed joins
 * and an empty name all go to one error routine, which disconnects, shows an error window and
 * reloads the scene when the window is closed. The _state field records progress and is drawn on
 * screen on every GUI pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.RealtimeNetwork;
using Mana.GameComponent.Common;
using Mana.Scene;
using Mana.GameComponent.BattleNetwork;
using Mana.Model.Deck;
using Mana.Model.Battle;
using Mana.Service.Deck;
using Mana.GameComponent.Common.UI;

public class TestPrivateMatch : SceneRoot, IMessageHandlerDelegate
{
    private enum State
    {
        BEFORE_CONNECT,
        CONNECTING_TO_SERVER,
        CONNECTED_SERVER,
        CREATING_ROOM,
        CREATED_ROOM,
        JOINING_ROOM,
        JOINED_ROOM,
        WAITING_USER,
    }

    private INetwork _realtimeNet;
    private State _state;

    [SerializeField]
    private Button _createRoomButton;
    [SerializeField]
    private Button _joinRoomButton;
    [SerializeField]
    private Image _showRoomNamePanel;
    [SerializeField]
    private Text _roomNameText;
    [SerializeField]
    private Image _inputRoomNamePanel;
    [SerializeField]
    private InputField _inputRoomName;
    [SerializeField]
    private Button _sendRoomNameButton;

    /// <summary>
    /// Set only on the create path, so that OnCreatedRoom can show the name to be shared; it stays
    /// empty when joining.
    /// </summary>
    private string _roomName = string.Empty;

    protected override void _Initialize()
    {
        base._Initialize();

        _state = State.CONNECTING_TO_SERVER;

        _realtimeNet = NetworkFactory.Create(new NetworkFactory.Config());
        _realtimeNet.SetListener<PrepareBattleMessageHandler>();
        _realtimeNet.GetListener<PrepareBattleMessageHandler>().SetDelegate(this);
        // Disconnects first so that Connect starts from a disconnected connection; Connect is
        // given an empty string.
        _realtimeNet.Disconnect();
        _realtimeNet.Connect(string.Empty);
    }

    #region IMessageHandlerDelegate

    public void OnConnected()
    {
        // The create and join buttons are made interactable here, once the server connection is
        // up.
        _createRoomButton.interactable = true;
        _joinRoomButton.interactable = true;

        _state = State.CONNECTED_SERVER;
    }

    public void OnMatchingSucceeded( JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId )
    {
        // 非実装
    }

    public void OnPlayerConnected()
    {
        // 非実装
    }

    public void OnJoinedRoom()
    {
        // 非実装
    }

    public void OnWaitingSyncUserCollection()
    {
        // 非実装
    }

    public void OnLeftRoom()
    {
        // 非実装
    }

    public void OnJoinedLobby()
    {
        // 非実装
    }

    public void OnError( ServerError errorType )
    {
        _Error();
    }

    #endregion

    /// <summary>
    /// 自分自身をリロードする
    /// </summary>
    public void Reload()
    {
        SceneSwitcher.SwitchScene( Scenes.TestPrivateMatch, null, string.Empty );
    }

    public void OnCreatedRoom()
    {
        _state = State.CREATED_ROOM;

        _roomNameText.text = _roomName;
        _showRoomNamePanel.gameObject.SetActive( true );
    }

    public void OnRandomJoinFailed()
    {
        _Error();
    }

    public void OnFixedJoinFailed( int errorCode )
    {
        _Error();
    }

    public void OnPressCreateRoom()
    {
        _createRoomButton.interactable = false;
        _joinRoomButton.interactable = false;

        // Six digits built from the current second and millisecond; for example 7 s 45 ms gives
        // "007045".
        _roomName = GenerateRoomName( DateTime.Now );

        RNRoomOptions options = new RNRoomOptions();
        // The room is created with isVisible false and at most two players, so the partner has to
        // enter the name shown on screen.
        options.isVisible = false;
        options.maxPlayers = 2;
        _realtimeNet.CreateRoom( _roomName , options , null );

        _state = State.CREATING_ROOM;
    }

    public void OnPressJoinRoom()
    {
        _createRoomButton.interactable = false;
        _joinRoomButton.interactable = false;
        _inputRoomNamePanel.gameObject.SetActive( true );
    }

    public void OnPressSendRoomName()
    {
        string inputRoomName = _inputRoomName.text;
        // 文字が入力されていなかったらエラー扱い.
        if ( inputRoomName == string.Empty )
        {
            _Error();
            return;
        }

        _realtimeNet.JoinRoom( inputRoomName );

        _state = State.JOINING_ROOM;

        // Only the send button is disabled after a join request; any failure then goes through
        // _Error and reloads the scene.
        _sendRoomNameButton.interactable = false;
    }

    public Dictionary<string , object> GetMessageParams()
    {
        DeckService deckService = new DeckService( null );

        List<UserDeck> userDeckList = deckService.CreateAllUserDeckList();
        // The first deck in the list is always used, so an empty list throws here.
        UserDeck userDeck = userDeckList[0]; // 固定

        return new Dictionary<string , object>()
        {
            { "userDeck" , userDeck },
        };
    }

    private void _Error()
    {
        // Disconnects before showing the error; the window's callback reloads the whole scene, and
        // _state reads BEFORE_CONNECT until then.
        _realtimeNet.Disconnect();

        ErrorWindow.ShowError( "Network Error" , () =>
        {
            Reload();
        } );
        _state = State.BEFORE_CONNECT;
    }

    private string GenerateRoomName( DateTime keyTime )
    {
        // D3 pads each part to three digits, so the name is always six characters, from "000000"
        // to "059999".
        return String.Format( "{0,0:D3}{1,0:D3}" , keyTime.Second , keyTime.Millisecond );
    }

    public void OnGUI()
    {
        // Leaves a 20-pixel margin on every side for the user ID and state labels.
        GUILayout.BeginArea( new Rect( 20 , 20 , Screen.width - 40 , Screen.height - 40 ) );
        GUILayout.BeginVertical();
        GUILayout.Label( "USER_ID: " + SakashoLoginSetting.PlayerId.ToString() );
        GUILayout.Label( "STATE: " + _state.ToString() );
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
