/*
 * Data-free marker attribute, placeable at most once per field.
 */
using System;

namespace drataVio.attribute {
	[AttributeUsage(AttributeTargets.Field,AllowMultiple = false, Inherited = true)]
	public class IgnoreOnCheck : Attribute {
		
	}
}
