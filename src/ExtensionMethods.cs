/*
 * Extends Animator with a check for a parameter matching both the given name and type, by scanning
 * its parameters array.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type)
    {
        var parameters = self.parameters;
        foreach (var currParam in parameters)
        {
            if (currParam.type == type && currParam.name == name)
            {
                return true;
            }
        }

        return false;
    }
}
