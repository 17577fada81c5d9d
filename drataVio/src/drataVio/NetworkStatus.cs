/*
 * Shows slow-connection and no-connection indicators. Slow request IDs from SocketConnection
 * events are kept in a set, and the slow indicator shows while the set is non-empty and
 * no-connection is hidden. After a 10 second start-up wait, a timer callback checks reachability
 * and the socket. It reopens the socket when the network is reachable, shows no-connection on any
 * failure or recent timeout, and raises an error dialog after 10 failing checks in a row.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using UnityEngine;

namespace drataVio {
	public class NetworkStatus : MonoBehaviour {
		private const float START_UP_WAIT = 10f;
		private const int NO_CONNECTION_DIALOG_SECONDS = 10;
		private readonly HashSet<int> _slowRequests = new HashSet<int>(); 
		public GameObject slowConnection;
		public GameObject noConnection;
		private int _timeoutTicks;
		private int _noConnectionSeconds;

		private void Start() {
			SocketConnection.OnSlowRequest += OnSlowRequest;
			SocketConnection.OnCancelRequest += OnCancelRequest;
			SocketConnection.OnTimeoutRequest += OnTimeoutRequest;
			SocketConnection.OnEndRequest += OnEndRequest;
			App.promiseTimer.WaitFor(START_UP_WAIT).Then(() => TimerController.RegisterUpTimer(DateTime.UtcNow, CheckConnectionHandler)).Done();
		}

		private void OnSlowRequest(int requestID) {
			_slowRequests.Add(requestID);
			ManageSlowConnection();
		}

		private void OnTimeoutRequest(int requestID) {
			_slowRequests.Remove(requestID);
			ManageSlowConnection();
			// A timeout forces no-connection to show for the next 3 checks.
			_timeoutTicks = 3;
		}

		private void OnCancelRequest(int requestID) {
			// Remove returns false for requests that were never slow, so the indicator is only
			// updated when the set actually changed.
			if (_slowRequests.Remove(requestID)) {
				ManageSlowConnection();
			}
		}

		private void OnEndRequest(int requestID) {
			if (_slowRequests.Remove(requestID)) {
				ManageSlowConnection();
			}
		}

		private void ManageSlowConnection() {
			slowConnection.SetActive(!noConnection.activeSelf && _slowRequests.Count > 0);
		}

		private void CheckConnectionHandler(double elapsedSeconds) {
			var hasInternetReachability = UnityEngine.Application.internetReachability != NetworkReachability.NotReachable;
			// Read before Open is called, so the check that reopens the socket still counts as
			// failing.
			bool isSocketOpen = SocketConnection.IsOpen();
			if (hasInternetReachability) {
				if (!isSocketOpen) {
					SocketConnection.Open();
				}
			}

			// Any passing check resets the counter; each failing one adds 1.
			_noConnectionSeconds = hasInternetReachability && isSocketOpen ? 0 : _noConnectionSeconds + 1;
			var showNoConnection = hasInternetReachability && isSocketOpen && _timeoutTicks == 0;
			noConnection.SetActive(!showNoConnection);
			if (_timeoutTicks > 0) {
				_timeoutTicks --;
			}
			// Equality, not >=, so the dialog appears once per outage and is not repeated as the
			// counter keeps growing.
			if (_noConnectionSeconds == NO_CONNECTION_DIALOG_SECONDS) {
				Dialog.Error(models.Models.i18n.Get("connection.dead"));
			}
		}
	}
}
