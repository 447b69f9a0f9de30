/*
 * Keeps named values and numbered references in a two-way map that belongs to the context object.
 * The map comes from the context itself or from a provider that hands one over, and any other
 * context throws a FormattedException.
 */
using System.Globalization;

internal sealed class ObjectPropertyStore : IObjectFormatter
{
    private int counter;

    private PropertyMap<string, object> GetMap(object context)
    {
        IPropertyHolder holder = context as IPropertyHolder;
        if (holder == null)
        {
            IPropertyProvider provider = context as IPropertyProvider;
            if (provider == null)
            {
                throw new FormattedException(StringResolver.GetString(-1079673856));
            }

            holder = provider.GetHolder();
        }

        return holder.GetPropertyMap();
    }

    public object GetProperty(object context, string name)
    {
        GetMap(context).TryGetByFirst(name, out object value);
        return value;
    }

    public string Format(object context, object value)
    {
        PropertyMap<string, object> map = GetMap(context);
        // A value already in the map returns its existing key, while a new value gets the next
        // counter value as a string. The counter belongs to this store, not to the map, so the
        // numbers keep rising across contexts.
        if (!map.TryGetBySecond(value, out string key))
        {
            counter++;
            key = counter.ToString(CultureInfo.InvariantCulture);
            map.Set(key, value);
        }

        return key;
    }

    public void SetProperty(object context, string name, object value)
    {
        GetMap(context).Set(name, value);
    }

    public bool IsMatch(object context, object value)
    {
        return GetMap(context).TryGetBySecond(value, out string _);
    }
}
