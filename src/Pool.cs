using System.Collections.Generic;

/// <summary>
/// Hands out reused items. With trackActive, the items taken and not yet returned are listed in
/// Active.
/// </summary>
public class Pool<T> where T : new()
{
    private bool _trackActive;
    private Stack<T> _free = new Stack<T>();
    private List<T> _active = new List<T>();

    public Pool(bool trackActive)
    {
        _trackActive = trackActive;
    }

    public List<T> Active
    {
        get { return _active; }
    }

    public T Take()
    {
        T item = _free.Count > 0 ? _free.Pop() : new T();
        if (_trackActive)
        {
            _active.Add(item);
        }
        return item;
    }

    public void Return(T item)
    {
        if (_trackActive)
        {
            _active.Remove(item);
        }
        _free.Push(item);
    }
}
