/*
 * Converter to a target Type, with a second form taking another object and a double.
 */
using System;

internal interface IObjectConverter
{
	Type GetTargetType();

	object Convert(object p0);

	object ConvertWith(object p0, object p1, double p2);
}
