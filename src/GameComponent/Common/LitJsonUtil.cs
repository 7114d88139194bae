/*
 * Checks whether a LitJson value is a JSON object containing the given key; null, arrays and other
 * non-object values all give false instead of throwing.
 */
using System;
using System.Collections;
using LitJson;

namespace Mana.GameComponent.Common
{
	public class LitJsonUtil
	{
		public static bool JsonDataContainsKey(JsonData data, string key){
			bool result = false;
			if(data == null){
				return result;
			}

			if(data.IsObject == false){
				return result;
			}

			IDictionary dictionary = data as IDictionary; 

			if(dictionary == null){
				return result;
			}

			if(dictionary.Contains(key)){
				result = true;
			}

			return result;
		} 
	}
}
