/*
 * An empty safe singleton that uses the editor namespace.
 */
using Welrinor;
using UnityEditor;

public class EditoThemeTester : WelrinorSingletonSafe<EditoThemeTester>
{
}
