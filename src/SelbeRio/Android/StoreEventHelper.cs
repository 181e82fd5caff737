/*
 * A lazy singleton with no other members. Its private constructor stores itself in the static
 * field that getInstance returns.
 */
using UnityEngine;
using UnityEngine.Events;
using SelbeRio.Interface;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Android {
	public class StoreEventHelper{
		
		private static StoreEventHelper instance;
		
		private StoreEventHelper() {
			instance = this;
		}
		
		public static StoreEventHelper getInstance() {
			if (instance == null) {
				new StoreEventHelper();
			}
			return instance;
		}
		
	}
	
}
