/*
 * Power sensor with change event subscription and reads as UnitsNet Power or plain double.
 */
using System;
using UnitsNet;

internal interface IPowerSensor
{
	void SubscribeChanged(EventHandler<EventArgs> p0);

	void UnsubscribeChanged(EventHandler<EventArgs> p0);

	Power ReadPower();

	double ReadValue();
}
