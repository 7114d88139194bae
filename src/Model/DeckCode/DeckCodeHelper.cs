/*
 * Converts a deck (alliance id, guardian id, card ids) to and from a short code held by a remote
 * deck-code API. GetDeckCode sends the deck as query parameters built by CreateDeckCodeURLParam
 * and returns the code from the JSON reply. GetDeckInfoByDeckCode fetches a deck by its code,
 * turns the fields back into local ids, builds a DeckRecipeModel and checks it with _ValidateDeck.
 * Guardian ids pass through two hand-written tables that must stay exact inverses of each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UniRx;
using Mana.Model.MasterData;
using Mana.Repository;
using Mana.Repository.MasterData;

namespace Mana.Model.DeckCode
{
	public class DeckCodeHelper
	{
		/// <summary>
		/// Builds only the query-string part of the request. The base URL and API key are added by
		/// GetDeckCode.
		/// </summary>
		public static string CreateDeckCodeURLParam(uint allianceId, uint guardianId, uint[] cardIds)
		{
			string guardianIdStr = string.Empty;

			// Local guardian ids are rewritten to the API's two-digit form, with the order
			// permuted inside each group. For example, 101 becomes "12" and 102 becomes "11". The
			// switch in GetDeckInfoByDeckCode reverses this table, so any change here needs the
			// matching change there.
			switch (guardianId)
			{
				case 101:	guardianIdStr = "12";	break;
				case 102:	guardianIdStr = "11";	break;
				case 103:	guardianIdStr = "13";	break;
				case 201:	guardianIdStr = "21";	break;
				case 202:	guardianIdStr = "22";	break;
				case 203:	guardianIdStr = "23";	break;
				case 301:	guardianIdStr = "33";	break;
				case 302:	guardianIdStr = "31";	break;
				case 303:	guardianIdStr = "32";	break;
				case 401:	guardianIdStr = "43";	break;
				case 402:	guardianIdStr = "42";	break;
				case 403:	guardianIdStr = "41";	break;
				case 501:	guardianIdStr = "51";	break;
				case 502:	guardianIdStr = "53";	break;
				case 503:	guardianIdStr = "52";	break;
				// If the assertion returns for an unlisted id, guardian_id is sent with an empty
				// value.
				default:
					MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "想定外のguardian_idです");
					break;
			}

			string cardIdStr = string.Join(",", cardIds.Select(a => a.ToString()).ToArray());
			string allianceIdStr = allianceId.ToString();

			// Example: alliance 2, guardian 301 and cards {10, 11} give
			// "alliance_id=2&guardian_id=33&card_ids=10,11".
			string deckCodeParameter = string.Format("alliance_id={0}&guardian_id={1}&card_ids={2}", allianceIdStr, guardianIdStr, cardIdStr);
			return deckCodeParameter;
		}

		public static IObservable<string> GetDeckCode(uint allianceId, uint guardianId, uint[] cardIds)
		{
			var repo = new VariousRepository();
			string baseUrl = string.Empty;

			baseUrl = repo.Value("DECK_CODE_API_URL_ANDROID");

			// The Android URL entry is used as the base on every platform. The reply is expected
			// to be JSON of the form {"response": {"code": ...}}.
			var url = string.Format("{0}/set_deck?apikey={1}&{2}",baseUrl, repo.Value("DECK_CODE_API_KEY"), CreateDeckCodeURLParam(allianceId, guardianId, cardIds));
			return ObservableWWW.GetWWW(url)
				.Select(www =>{

					IDictionary json = Json.Deserialize(www.text) as IDictionary;
					IDictionary responseDic = json["response"] as IDictionary;
					return responseDic["code"].ToString();
				});
		}

		public static IObservable<DeckRecipeModel> GetDeckInfoByDeckCode(string deckCodeString)
		{
			var repo = new VariousRepository();
			string baseUrl = string.Empty;

			baseUrl = repo.Value("DECK_CODE_API_URL_ANDROID");

			var url = string.Format("{0}/get_deck?apikey={1}&code={2}", baseUrl, repo.Value("DECK_CODE_API_KEY"), deckCodeString);
			return ObservableWWW.GetWWW(url)
				.Select(www => {
					IDictionary json = Json.Deserialize(www.text) as IDictionary;
					IDictionary deckDic = (json["response"] as IDictionary)["deck"] as IDictionary;

					uint	allianceId = uint.Parse(deckDic["alliance_id"].ToString());
					uint	guardianId = 0;

					// Inverse of the table in CreateDeckCodeURLParam; for example, "12" maps back
					// to 101. If the assertion returns for an unlisted value, guardianId stays 0.
					switch (deckDic["guardian_id"].ToString())
					{
						case "11":	guardianId = 102;	break;
						case "12":	guardianId = 101;	break;
						case "13":	guardianId = 103;	break;
						case "21":	guardianId = 201;	break;
						case "22":	guardianId = 202;	break;
						case "23":	guardianId = 203;	break;
						case "31":	guardianId = 302;	break;
						case "32":	guardianId = 303;	break;
						case "33":	guardianId = 301;	break;
						case "41":	guardianId = 403;	break;
						case "42":	guardianId = 402;	break;
						case "43":	guardianId = 401;	break;
						case "51":	guardianId = 501;	break;
						case "52":	guardianId = 503;	break;
						case "53":	guardianId = 502;	break;
						default:
							MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "想定外のguardian_idです");
							break;
					}					
					
					string allianceName   = new AllianceRepository(MasterContextMap.Default).CreateById(allianceId).RubyName;
					string guardianName   = new GuardianRepository(MasterContextMap.Default).CreateById(guardianId).SubName;
                    var cardIds = (deckDic["card_ids"] as IList).OfType<object>()
                          .Select(
                            o => {
								string str = o.ToString();
								// The last character of each card id is dropped before parsing, so
								// 12340 becomes 1234. _ValidateDeck appends "0" to get back to the
								// card id.
								str = str.Remove(str.Length-1, 1);
								return uint.Parse(str);
							})
							.ToArray();

					var deckModel =new DeckRecipeModel(0, cardIds, allianceId, guardianId, 0, 0, 0, 0, Mana.Model.Deck.Recipe.UserType.Middle, string.Empty, string.Empty, string.Format("{0}-{1}", guardianName, allianceName), string.Empty, string.Empty, string.Empty);

					// An exception thrown inside Select ends the observable with OnError, so a
					// subscriber gets an error instead of a recipe that breaks the deck rules.
					if (!_ValidateDeck(deckModel)) {
						throw new Exception();
					}

					return deckModel;
				});
		}

		/// <summary>
		/// Returns false at the first card that goes over its MaxNumInDeck or belongs to an
		/// alliance other than the deck's. An empty deck is valid.
		/// </summary>
		private static bool _ValidateDeck(DeckRecipeModel deckRecipeModel)
		{
			var cardRepo = new CardInfoRepository();

			var useCardMap = new Dictionary<uint, int>();

			for (int i = 0; i < deckRecipeModel.CardStatusIds.Length; i++) 
			{
				uint cardStatusId = deckRecipeModel.CardStatusIds[i];

				if (useCardMap.ContainsKey(cardStatusId)) {
					useCardMap[cardStatusId]++;
				} else {
					useCardMap[cardStatusId] = 1;
				}

				// Example: status id 1234 is looked up as card id 12340.
				uint cardId = uint.Parse(cardStatusId.ToString() + "0");

				var cardinfo = cardRepo.CreateByCardId(cardId);	

				if (useCardMap[cardStatusId] > cardinfo.MaxNumInDeck) {
					return false;
				}

				// Neutral cards skip only the alliance test; the copy-count test above has already
				// been applied to them.
				if (cardinfo.AllianceId == Config.ALLIANCE_NEUTRAL_ID) {
					continue;
				}

				if (cardinfo.AllianceId != deckRecipeModel.AllianceId) {
					return false;
				}
			}

			return true;
		}
	}
}
