/*
 * Idle objects sit on a stack, so the most recently released one is handed out first; PoolObject
 * skips the release hook and GetObject skips the get hook.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps released objects for reuse. Get/Release create when empty and call the optional hooks;
/// GetObject/PoolObject only take and return.
/// </summary>
public class ObjectPool<T> where T : class, new()
{
    private readonly Stack<T> _stack = new Stack<T>();
    private readonly Action<T> _onGet;
    private readonly Action<T> _onRelease;

    public ObjectPool()
    {
    }

    public ObjectPool(Action<T> onGet, Action<T> onRelease)
    {
        _onGet = onGet;
        _onRelease = onRelease;
    }

    public int Count
    {
        get { return _stack.Count; }
    }

    /// <summary>
    /// Throws InvalidOperationException on an empty pool, as Stack.Pop does; check Count first.
    /// </summary>
    public T GetObject()
    {
        return _stack.Pop();
    }

    public void PoolObject(T obj)
    {
        _stack.Push(obj);
    }

    public T Get()
    {
        // The get hook runs on freshly built and reused objects alike.
        T obj = _stack.Count > 0 ? _stack.Pop() : new T();
        if (_onGet != null)
        {
            _onGet(obj);
        }
        return obj;
    }

    public void Release(T obj)
    {
        if (_onRelease != null)
        {
            _onRelease(obj);
        }
        _stack.Push(obj);
    }

    /// <summary>
    /// Idle objects are dropped without running the release hook.
    /// </summary>
    public void Clear()
    {
        _stack.Clear();
    }
}
