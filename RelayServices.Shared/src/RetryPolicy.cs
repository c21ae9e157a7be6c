/*
 * Supplies SignalR reconnect delays of random whole seconds and never returns null, so reconnect
 * attempts never stop.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Serilog;
using System;

namespace RelayServices.Shared
{
	public class RetryPolicy : IRetryPolicy
	{
		private readonly Random _random = new Random();

		public TimeSpan? NextRetryDelay(RetryContext retryContext)
		{
			// The upper bound is exclusive, so each delay is 2 to 6 seconds.
			TimeSpan timeSpan = TimeSpan.FromSeconds(_random.Next(2, 7));

			Log.Information($"Next connection retry: {timeSpan}");

			return timeSpan;
		}
	}
}
