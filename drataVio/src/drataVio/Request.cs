/*
 * Sends game actions as HTTP requests over the socket connection and routes each reply back to its
 * action. SendSocketRequest sends at once, or, when the device is offline or the socket is closed,
 * reopens the socket and parks a retry in a queue. A single coroutine drains that queue once both
 * are up. HandleSocketResponse rejects bad HTTP codes and updates the shared App.serverTimeDelta
 * clock offset. It then deserializes the JSON body and dispatches on its status to the action's
 * callbacks or to app-wide screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using drataVio.core.actions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using drataVio.core;
using drataVio.facebook;
using drataVio.gamecenter;
using drataVio.models;
using scene;

namespace drataVio
{
	public class Request : MonoBehaviour
	{
		/// <summary>
		/// Each base address comes from its environment variable when set, else from the literal
		/// default, and is read once when the type is initialized.
		/// </summary>
		public static readonly Uri BASE_URL = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://api.game.example");
		public static readonly Uri PAYMENT_BASE_URL = new Uri(Environment.GetEnvironmentVariable("GAME_PAYMENT_URL") ?? "https://pay.game.example");

		/// <summary>
		/// Retries held back while offline. A non-empty list means the draining coroutine is
		/// already running.
		/// </summary>
		readonly List<WaitForNetworkDelegate> _networkActionQueue = new List<WaitForNetworkDelegate>();

		IEnumerator WaitForNetworkAndSocket()
		{
			// as long as no network, dont process the queue
			while (Application.internetReachability == NetworkReachability.NotReachable || !SocketConnection.IsConnected())
			{
				yield return null;
			}
			foreach (var action in _networkActionQueue)
			{
				action();
			}
			_networkActionQueue.Clear();
		}

		delegate void WaitForNetworkDelegate();

		void AddActionToWaitForNetworkAndSocketQueue(WaitForNetworkDelegate callback)
		{
			_networkActionQueue.Add(callback);

			// start coroutine the first time
			if (_networkActionQueue.Count == 1)
			{
				StartCoroutine(WaitForNetworkAndSocket());
			}
		}

		public void SendSocketRequest<T>(RequestAction<T> action)
			where T : core.AResult
		{
			try
			{
				// if we have no network, dont send a request but wait until connection is back up
				// if the socket is closed, we do not sent a request over the socket but wait
				if (action.GetName() != "initApp" && (Application.internetReachability == NetworkReachability.NotReachable || !SocketConnection.IsConnected()))
				{
					SocketConnection.Open();

					// The retry re-enters this method, so the network and socket check runs again
					// when the queue is drained. The request can be deferred again if the link
					// dropped in the meantime.
					AddActionToWaitForNetworkAndSocketQueue(() => SendSocketRequest(action));
					return;
				}



				// Send time for the round-trip measurement done in HandleSocketResponse.
				var clientOut = DateTime.UtcNow;

				SocketConnection.SendHttpRequest(action,
				    httpSocketResponse =>
				    {
						HandleSocketResponse(action, clientOut, httpSocketResponse);
					}
				);
			}
			catch (Exception e)
			{
				Debug.LogException("sending request for action " + action.GetName() + " failed w/ " + e.Message, e);
			}
		}
		
		void HandleSocketResponse<T>(RequestAction<T> action, DateTime clientOut, SocketConnection.HttpSocketResponse httpSocketResponse)
			where T : core.AResult
		{
			// Any exception raised while handling is caught and logged here, including those from
			// the action callbacks and the unsupported-status throw below.
			try
			{
				// handle HTTP error
				if (httpSocketResponse.statusCode < (int) HttpStatusCode.OK || httpSocketResponse.statusCode >= (int) HttpStatusCode.BadRequest)
				{
					action.OnHttpError(httpSocketResponse);
					return;
				}


				var clientIn = DateTime.UtcNow;
				var serverIn = httpSocketResponse.GetServerIn();
				var serverOut = httpSocketResponse.GetServerOut();

				// Without both server stamps the previous offset is kept. Example: sent at 0 ms,
				// received at 300 ms, server held it 100 ms, so one way took (300 - 100) / 2 = 100
				// ms and the offset is serverOut + 100 ms - clientIn.
				if (serverIn != null && serverOut != null)
				{
					var timeBetweenIO = clientIn - clientOut;
					var timeServerCalc = serverOut.Value - serverIn.Value;
					var trueIOSingleTrip = (timeBetweenIO - timeServerCalc).TotalMilliseconds * .5;
					App.serverTimeDelta = serverOut.Value.AddMilliseconds(trueIOSingleTrip) - clientIn;
				}



				// TIME
				Debug.Log("request '" + action.GetType() + "' took " + (clientIn - clientOut).TotalMilliseconds.ToString("N0") + " ms");

				// get the JSON response
				var json = httpSocketResponse.GetDecompressedResponse();

				// convert JSON response into a result object
				Response<T> response;
				// A parse failure or a null result goes to OnJsonError and stops, so the status
				// switch only sees a deserialized response.
				try
				{
					// we're expecting Result to be a valid JS object string
					response = JsonHelper.DeserializeWithBinder<Response<T>>(json, action.GetBinder());
					if (response == null)
					{
						throw new InvalidOperationException("response is null after deserialize");
					}
				}
				catch (Exception e)
				{
					action.OnJsonError(e);
					return;
				}

				// handle response
				switch (response.statusCode)
				{
					case Response.StatusCode.OK:
						action.OnSuccess(response);
						break;

					case Response.StatusCode.ERROR:
					case Response.StatusCode.ERROR_FEEDBACK:
						action.OnError(response);
						break;

					// Blocked and update replies bypass the action's callbacks and switch the
					// whole app to a dedicated screen.
					case Response.StatusCode.ERROR_BLOCKED:
						App.instance.ShowBlockedScreen();
						break;

					case Response.StatusCode.ERROR_UPDATE:
						App.instance.ShowUpdateScreen();
						break;

					// An unknown status throws into the outer catch, which logs it without calling
					// any action callback.
					default:
						throw new InvalidOperationException("status code not supported = " + response.statusCode);
				}
			}
			catch (Exception e)
			{
				Debug.LogException("handling response for action " + action.GetName() + " failed w/ " + e.Message, e);
			}
		}
	}
}
