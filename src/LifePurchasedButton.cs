using Welrinor;

/// <summary>
/// All behaviour comes from WelrinorButtonInteractable.
/// </summary>
public class LifePurchasedButton : WelrinorButtonInteractable
{
}
