/// <summary>
/// Declares a singleton type through WelrinorSingleton, with no members of its own.
/// </summary>
public class CrashReporter : Welrinor.WelrinorSingleton<CrashReporter> {
}
