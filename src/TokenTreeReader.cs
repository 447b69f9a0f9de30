/*
 * Walks a tree of Item2 nodes depth-first and reports it as Json.NET tokens, one per Read call.
 * Read starts at the root and descends into a container through ReadInto. It moves to the next
 * sibling through ReadOver, and SetEnd emits an end token when a container's children run out.
 * _current and _parent together record whether a container has already been entered. GetFullPath
 * prefixes the base path with the root's own path.
 */
#nullable enable
using Newtonsoft.Json;
using System;

internal sealed class TokenTreeReader : JsonInput, ICursorState
{
    private readonly Item2 _root;
    /// <summary>
    /// Prefix for GetFullPath; when null, it is filled from the root's path on first use.
    /// </summary>
    private string? _initialPath;
    /// <summary>
    /// The container most recently entered or closed; when it equals _current, that container is
    /// finished and Read moves past it instead of into it.
    /// </summary>
    private Item2? _parent;
    private Item2? _current;

    public TokenTreeReader(Item2 root)
    {
        Guard2.ArgumentNotNull(root, StringResolver.GetString(-1079697857));
        _root = root;
    }

    public TokenTreeReader(Item2 root, string? initialPath)
        : this(root)
    {
        _initialPath = initialPath;
    }

    public Item2? CurrentNode
    {
        get { return _current; }
    }

    public override bool Read()
    {
        // Outside the Start state the walk continues from _current; a null _current means the end
        // was already reached.
        if (GetCurrentState() != State.Start)
        {
            if (_current == null)
            {
                return false;
            }

            ItemContainer? container = _current as ItemContainer;
            // Example: after StartObject, _parent differs from the object, so the next Read
            // descends; after its EndObject, SetEnd has set _parent to it, so Read steps over it.
            if (container != null && _parent != container)
            {
                return ReadInto(container);
            }

            return ReadOver(_current);
        }

        if (_current == _root)
        {
            return false;
        }

        _current = _root;
        SetTokenFromNode(_current);
        return true;
    }

    private bool ReadOver(Item2 token)
    {
        if (token == _root)
        {
            return ReadToEnd();
        }

        Item2? next = token.Next;
        // The node counts as the last sibling when Next is null, when Next points back to itself,
        // or when it is its parent's Last; the parent is then closed instead.
        if (next == null || next == token || token == token.Parent.Last)
        {
            if (token.Parent == null)
            {
                return ReadToEnd();
            }

            return SetEnd(token.Parent);
        }

        _current = next;
        SetTokenFromNode(_current);
        return true;
    }

    private bool ReadToEnd()
    {
        _current = null;
        SetToken(JsonToken.None);
        return false;
    }

    private JsonToken? GetEndToken(ItemContainer container)
    {
        switch (container.Type)
        {
            case JTokenKind.Object:
                return JsonToken.EndObject;
            case JTokenKind.Array:
                return JsonToken.EndArray;
            case JTokenKind.Constructor:
                return JsonToken.EndConstructor;
            case JTokenKind.Property:
                // A property has no end token, so SetEnd moves straight past it.
                return null;
            default:
                throw ErrorFactory.CreateArgumentOutOfRange(StringResolver.GetString(-1079690856), container.Type, StringResolver.GetString(-1079702165));
        }
    }

    private bool ReadInto(ItemContainer container)
    {
        Item2? first = container.First;
        if (first == null)
        {
            return SetEnd(container);
        }

        SetTokenFromNode(first);
        _current = first;
        _parent = container;
        return true;
    }

    private bool SetEnd(ItemContainer container)
    {
        JsonToken? endToken = GetEndToken(container);
        if (endToken.HasValue)
        {
            // _current stays on the container and _parent points to it, so the next Read goes on
            // to the container's sibling.
            SetToken(endToken.GetValueOrDefault());
            _current = container;
            _parent = container;
            return true;
        }

        // With no end token, reading goes on to the property's next sibling or closes its parent.
        return ReadOver(container);
    }

    private void SetTokenFromNode(Item2 token)
    {
        switch (token.Type)
        {
            case JTokenKind.Object:
                SetToken(JsonToken.StartObject);
                return;
            case JTokenKind.Array:
                SetToken(JsonToken.StartArray);
                return;
            case JTokenKind.Constructor:
                SetToken(JsonToken.StartConstructor, ((ChunkedSequence)token).Name);
                return;
            case JTokenKind.Property:
                SetToken(JsonToken.PropertyName, ((Item)token).GetName());
                return;
            case JTokenKind.Comment:
                SetToken(JsonToken.Comment, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Integer:
                SetToken(JsonToken.Integer, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Float:
                SetToken(JsonToken.Float, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.String:
                SetToken(JsonToken.String, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Boolean:
                SetToken(JsonToken.Boolean, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Null:
                SetToken(JsonToken.Null, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Undefined:
                SetToken(JsonToken.Undefined, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Date:
                object? dateValue = ((ValueNode)token).GetValue();
                if (dateValue is DateTime dateTime)
                {
                    // DateTime values are adjusted by the reader's time-zone handling setting;
                    // other date values pass through unchanged.
                    dateValue = DateFormatter.EnsureDateTime(dateTime, GetDateTimeZoneHandling());
                }

                SetToken(JsonToken.Date, dateValue);
                return;
            case JTokenKind.Raw:
                SetToken(JsonToken.Raw, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Bytes:
                SetToken(JsonToken.Bytes, ((ValueNode)token).GetValue());
                return;
            case JTokenKind.Guid:
                // Guid, Uri and TimeSpan values are reported as strings, and a null value stays
                // null.
                SetToken(JsonToken.String, SafeToString(((ValueNode)token).GetValue()));
                return;
            case JTokenKind.Uri:
                object? uriValue = ((ValueNode)token).GetValue();
                Uri? uri = uriValue as Uri;
                // OriginalString keeps the Uri text as it was given rather than its normalized
                // form.
                SetToken(JsonToken.String, uri != null ? uri.OriginalString : SafeToString(uriValue));
                return;
            case JTokenKind.TimeSpan:
                SetToken(JsonToken.String, SafeToString(((ValueNode)token).GetValue()));
                return;
            default:
                throw ErrorFactory.CreateArgumentOutOfRange(StringResolver.GetString(-1079690856), token.Type, StringResolver.GetString(-1079702263));
        }
    }

    private string? SafeToString(object? value)
    {
        if (value == null)
        {
            return null;
        }

        return value.ToString();
    }

    bool ICursorState.HasMore()
    {
        // Before the first Read there is no node, so these members report false or 0; afterward
        // they delegate to the current node, and they report false or 0 again once _current is
        // null at the end.
        if (GetCurrentState() == State.Start)
        {
            return false;
        }

        ICursorState? state = _current;
        return state != null && state.HasMore();
    }

    int ICursorState.GetOffset()
    {
        if (GetCurrentState() == State.Start)
        {
            return 0;
        }

        ICursorState? state = _current;
        if (state != null)
        {
            return state.GetOffset();
        }

        return 0;
    }

    int ICursorState.GetLength()
    {
        if (GetCurrentState() == State.Start)
        {
            return 0;
        }

        ICursorState? state = _current;
        if (state != null)
        {
            return state.GetLength();
        }

        return 0;
    }

    public override string GetFullPath()
    {
        string path = base.Path;
        if (_initialPath == null)
        {
            // The root's path is cached on the first call and reused by later calls.
            _initialPath = _root.GetPath();
        }

        if (!MessageBuilder.IsNullOrEmpty(_initialPath))
        {
            if (MessageBuilder.IsNullOrEmpty(path))
            {
                return _initialPath;
            }

            // Example: with the initial path "items" and the base path "[0].name", the result is
            // "items[0].name"; a base path not starting with a bracket gets a resolved separator
            // inserted between the two.
            if (MessageBuilder.StartsWith(path, '['))
            {
                path = string.Concat(_initialPath, path);
            }
            else
            {
                path = string.Concat(_initialPath, StringResolver.GetString(-1079758682), path);
            }
        }

        return path;
    }
}
