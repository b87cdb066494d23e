/*
 * Declares the operations of a channel monitor; most of its queries take a MonitorConfiguration to
 * choose which configuration they answer for.
 */
using System;

namespace AldeVex.AnalyticsService.ChannelMonitor
{
	/// <summary>
	/// Passed to the queries below that take a cType argument to choose between the two
	/// configurations.
	/// </summary>
	public enum MonitorConfiguration
	{
		Active,
		Upgrade
	}

	public interface IChannelMonitor
	{
		int GetMaximumNumber(MonitorConfiguration cType);
		string[] GetTypes(MonitorConfiguration cType);
		DateTime? GetMonitorUntil(MonitorConfiguration cType);
		bool IsActivated { get; }
		bool IsUpgradeInProgress { get; }
		bool IsSupported(String type, MonitorConfiguration cType);
		int GetMaxPerInstance(String type, MonitorConfiguration cType);
		byte[] GetData(String type);
		bool IsMonitored();
		void SetUpgrade(byte[] configuration);
		void ActivateUpgrade();
		void DeleteUpgrade();
		void Deactivate();
	}
}
