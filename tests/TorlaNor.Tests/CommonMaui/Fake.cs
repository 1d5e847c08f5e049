using System.Reflection;

namespace TorlaNor.Tests.CommonMaui;

/// <summary>
/// A test double for a wide interface: members named in the answers return them, all others
/// their type's default.
/// </summary>
public class Fake<T> : DispatchProxy where T : class
{
    private Dictionary<string, Func<object>> _answers;

    /// <summary>Sees the arguments of every call.</summary>
    public Action<object[]> Called { get; set; }

    public static T With(Dictionary<string, Func<object>> answers)
    {
        var fake = Create<T, Fake<T>>();
        ((Fake<T>)(object)fake)._answers = answers;
        return fake;
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        Called?.Invoke(args);
        return _answers.TryGetValue(method.Name, out var answer) ? answer()
        : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}
