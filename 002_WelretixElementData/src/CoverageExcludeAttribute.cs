using System;

/// <summary>
/// This attribute is used by the coverage tool to know heich methodes or classes should be removed from the report
/// </summary>
[AttributeUsage(
	AttributeTargets.Class
	| AttributeTargets.Method
	| AttributeTargets.Property)]
public class CoverageExcludeAttribute : Attribute
{
	public CoverageExcludeAttribute()
	{
	}
}
