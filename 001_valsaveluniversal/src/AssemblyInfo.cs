/// <summary>
/// The SDK's classes are internal; the test project reaches them through this attribute.
/// </summary>
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Security.Tests")]
