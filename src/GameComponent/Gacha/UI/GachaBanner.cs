/*
 * Displays one gacha hall banner: a localized landing image and a ticket icon looked up by hall
 * ID, a remaining-time text, an optional ticket count and a new marker. The hall ID set by
 * SetImage is the value reported to touchHandler when the banner is clicked.
 */
using Mana.Framework.GameComponent;
using Mana.Model.Gacha;
using UnityEngine;
using UnityEngine.UI;
using Mana.Resource;

namespace Mana.GameComponent.Gacha.UI
{
    public class GachaBanner : GameBehaviour
    {
        private enum ImageIndex
        {
            Japanese = 0,
            English,
        }
        /// <summary>
        /// This is serialized so it can be preset, but SetImage overwrites it; OnClick reports
        /// whatever value it holds at that moment.
        /// </summary>
        [SerializeField] private uint      _gachaHallId       = 0;
        [SerializeField] private Text      _limitText         = null;
        [SerializeField] private GameObject _newObject        = null;
        [SerializeField] private GameObject _ticketContainerObject           = null;
        [SerializeField] private RawImage  _ticketIconImage                  = null;
        [SerializeField] private Text      _ticketNumText                    = null;
        [SerializeField] protected RawImage  _baseImage = null;
        [SerializeField] protected System.Collections.Generic.List<Texture> _baseImageList;
        public System.Action<uint>         touchHandler       = a => {};

        public void SetImage( uint gachaHallId, SystemLanguage language )
        {
            _gachaHallId = gachaHallId;

            if ( _baseImage == null )
            {
                return;
            }
            // The landing texture is keyed by the hall ID as a string and fetched through the
            // localized loader, while the ticket icon uses the numeric ID.
            _baseImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadLocalizedTexture<Texture>( ResourceManager.TextureType.GachaLanding, _gachaHallId.ToString() );
            _ticketIconImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>( ResourceManager.TextureType.GachaTicketIcon, _gachaHallId );
        }

        public void SetRemainTime( string remainTime )
        {
            _limitText.text = remainTime;
        }

        public void ShowTicketInfo( bool enable )
        {
            _ticketContainerObject.SetActive( enable );
        }

        public void SetTicketNum( uint gachaHallId, int ticketNum )
        {
            _ticketNumText.text = ticketNum.ToString();
        }

        public void FirstShow( bool first )
        {
            // Without a new-marker object the call has no effect.
            if ( _newObject == null )
            {
                return;
            }
            _newObject.SetActive( first );
        }

        public void OnClick()
        {
            touchHandler( _gachaHallId );
        }
    }
}
