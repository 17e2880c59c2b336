/*
 * Sends a request frame through GameNetwork and pairs it with its response by a GUID stored in
 * `other`. AddResponse files each incoming frame under that key in a static table and runs any
 * callback registered for it. Without a callback, callers poll IsDown or IsWait, or yield on
 * Yeild() in a coroutine, then read GetResponsePacket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MakeRequest
{
		private DataFrame requestPacket;
		private DataFrame responsePacket;
		public MakeRequest (string metod)
		{
				MakeRequestIn (metod, new DataFrame ());
		}
		public MakeRequest (string metod, DataFrame input)
		{
				MakeRequestIn (metod, input, null);
		}
		public MakeRequest (string metod, DataFrame input, Action<DataFrame> onResponse)
		{
				MakeRequestIn (metod, input, onResponse);
		}



		/// <summary>
		/// Static and shared by all requests. Entries are only ever added, so a second response
		/// with the same key makes Add throw.
		/// </summary>
		private static Dictionary<string,DataFrame> responseList = new Dictionary<string, DataFrame> ();
		private static Dictionary<string,Action<DataFrame>> responseList_actions = new Dictionary<string, Action<DataFrame>> ();
		public static void AddResponse(DataFrame response){
				responseList.Add (response.other, response);
				try {
						Action<DataFrame> action;
						if(responseList_actions.TryGetValue(response.other, out action)){
								// The callback is removed before it is invoked, so it runs at most
								// once.
								responseList_actions.Remove(response.other);
								action?.Invoke(response);
						}
				} catch(UnityException e) {
						Debug.LogError(e);
				}
		}
		private void MakeRequestIn (string metod, DataFrame input, Action<DataFrame> onResponse = null)
		{
				// With no GameNetwork instance nothing is sent and requestPacket stays null, so
				// later GetResponseFlag calls would throw.
				if (GameNetwork.instance != null) {
						// The JSON round trip builds a separate copy, so setting the request
						// fields leaves the caller's input frame unchanged.
						requestPacket = DataFrame.Parse (input.ToJObject ().ToString ());
						requestPacket.packetType = "Request";
						requestPacket.body = metod;
						// The fresh GUID is the key that AddResponse and GetResponseFlag match on.
						requestPacket.other = Guid.NewGuid ().ToString ();
						if (onResponse != null) {
								responseList_actions.Add (requestPacket.other, onResponse);
						}
						GameNetwork.SendFrame (requestPacket);
				}
		}

		private ResponseRequestFlags GetResponseFlag ()
		{
				lock (responseList) {
						if (responseList.TryGetValue (requestPacket.other, out responsePacket)) {
								return ResponseRequestFlags.Down;
						}
						return ResponseRequestFlags.Wait;
				}
		}

		public bool IsDown ()
		{
				return GetResponseFlag () == ResponseRequestFlags.Down;
		}

		public IEnumerator Yeild ()
		{
				while (IsWait ()) {
						// Yields once per frame until the response arrives.
						yield return true;
				}
		}

		public bool IsWait ()
		{
				return GetResponseFlag () == ResponseRequestFlags.Wait;
		}


		public DataFrame GetResponsePacket ()
		{
				// GetResponseFlag fills responsePacket as a side effect; the result stays null while the
				// response is still pending.
				GetResponseFlag ();
				return responsePacket;
		}
}
