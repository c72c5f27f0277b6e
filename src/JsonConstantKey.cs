/*
 * Central JSON key names for the result and data envelope and for login fields.
 */
using UnityEngine;

public class JsonConstantKey {
    public const string RESULT = "result";
    public const string DATA = "data";

    //LOGIN
    public const string LOGIN_USERNAME = "username";
    public const string LOGIN_PASSWORD = "password";
    public const string LOGIN_EMAIL = "email";
}
