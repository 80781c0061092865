// Stand-in for StrangeIoC's [Inject] and [PostConstruct] attributes (library not available here); global, as the files use them.
using System;

/// <summary>
/// Marks a property or field to be filled by the injector.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InjectAttribute : Attribute
{
}

/// <summary>
/// Marks a method the injector calls after injection.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute
{
}
