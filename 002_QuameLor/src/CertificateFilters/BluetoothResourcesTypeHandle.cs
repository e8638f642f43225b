/*
 * Returns the runtime type handle of BTResources, which typeof fixes when the code is compiled.
 */
using System;
using QuameLor.Core.Bluetooth.Resources;

namespace CertificateFilters;

internal sealed class BluetoothResourcesTypeHandle
{
	internal static RuntimeTypeHandle GetTypeHandle()
	{
		return typeof(BTResources).TypeHandle;
	}
}
