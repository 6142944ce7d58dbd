/*
 * Event data carrying a name and an untyped value.
 */
using System;

public class PropertyChangedEventArgs : EventArgs
{
    public string name;
    public object value;
}
