/*
 * Field marker attribute deriving from PropertyAttribute, carrying no settings.
 */
using UnityEngine;

public class InspectorReadOnlyAttribute : PropertyAttribute
{
	public InspectorReadOnlyAttribute()
	{

	}
}
