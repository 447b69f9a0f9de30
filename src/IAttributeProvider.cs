/*
 * Returns attribute lists, either all of them or those of a given Type.
 */
using System;
using System.Collections.Generic;

internal interface IAttributeProvider
{
	IList<Attribute> GetAttributes(bool p0);

	IList<Attribute> GetAttributes(Type p0, bool p1);
}
