/*
 * Comparable item that also supplies a string key.
 */
using System;

internal interface IKeyed : IComparable
{
    string Key();
}
