/*
 * Declares an attribute that takes a URL string and keeps nothing from it.
 */
using System;

public class HelpURL : Attribute
{
    public HelpURL(string url)
    {
        
    }
}
