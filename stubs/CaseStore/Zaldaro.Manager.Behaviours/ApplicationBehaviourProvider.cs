// Stand-in for Zaldaro.Manager.Behaviours.ApplicationBehaviourProvider, from an assembly that cannot be had here.
// The application behaviours the managers follow; the empty provider asks for none.
namespace Zaldaro.Manager.Behaviours
{
    public class ApplicationBehaviourProvider
    {
        public static ApplicationBehaviourProvider Empty { get; } = new ApplicationBehaviourProvider();
    }
}
