/*
 * Attribute for structs that stores a label string and an integer level.
 */
using System;

[AttributeUsage(AttributeTargets.Struct)]
internal sealed class LabelAttribute : Attribute {
	public int Level;
	public string Label;
	public LabelAttribute(string label, int level) {
		Label = label;
		Level = level;
	}
}
