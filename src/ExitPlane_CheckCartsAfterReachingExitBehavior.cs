/// <summary>
/// Takes a person to the exit named by target as ExitPlane does, to check whether the service carts
/// block it; the carts of the rear galley do, and the person stays beside the exit.
/// </summary>
public class ExitPlane_CheckCartsAfterReachingExitBehavior : ExitPlane_StopAtExitBehavior {
}
