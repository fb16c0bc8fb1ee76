/*
 * Defines two generic holders with read-only fields and value-based equality, hashing and
 * formatted text. Result pairs a value with an error, and LicenseState holds eleven independently
 * typed fields. In both, each primary constructor argument is stored once in a read-only field and
 * exposed through a getter. Equals, GetHashCode and ToString visit the fields in declaration order
 * using each type argument's default comparer, so two instances of the same type are equal exactly
 * when every field pair is equal.
 */
namespace Installer;

/// <summary>
/// Neither argument is checked, so a Result may carry both a value and an error, or neither.
/// </summary>
internal sealed class Result<TValue, TError>(TValue value, TError error)
{
    public TValue Value {
        get {
            return _value;
        }
    }

    public TError error {
        get {
            return _error;
        }
    }

    /// <summary>
    /// Backing fields are hidden from the debugger's variable view, so inspection goes through the
    /// properties.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TValue _value = value;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TError _error = error;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The as cast yields null for any other type, including a Result with different type
        // arguments, so such comparisons return false.
        Result<TValue, TError> other = obj as Result<TValue, TError>;
        // this == other compares references, since no == operator is defined. It short-circuits
        // self-comparison, and a null other fails before any field is read.
        return this == other || other != null && System.Collections.Generic.EqualityComparer<TValue>.Default.Equals(_value, other._value) && System.Collections.Generic.EqualityComparer<TError>.Default.Equals(_error, other._error);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // The hash folds the fields as (seed + hash(value)) * M + hash(error), with M =
        // -1521134295. The unchecked wrapper is needed because the constant seed product overflows
        // int. Because the value term is multiplied again and the error term is not, swapping the
        // two hashes changes the result. Equal instances hash alike because both methods use the
        // same default comparers.
        return (unchecked(1565954870 * -1521134295) + System.Collections.Generic.EqualityComparer<TValue>.Default.GetHashCode(_value)) * -1521134295 + System.Collections.Generic.EqualityComparer<TError>.Default.GetHashCode(_error);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null fields become null entries, which string.Format renders as empty text, so a missing
        // value does not fail here.
        object[] values = new object[] {
            _value?.ToString(),
            _error?.ToString()
        };
        // The two texts fill the placeholders of a pattern from the string table by index, the
        // value at 0 and the error at 1.
        return string.Format((System.IFormatProvider)null, StringTables.StringTable.TextResource0(), values);
    }
}

/// <summary>
/// All eleven type parameters are independent, so callers choose every field's concrete type; the
/// class neither ties fields together nor validates any combination.
/// </summary>
internal sealed class LicenseState<TKey, THasDaw, TMidiTimecode, TAudition, TReaper, TKnown, TLicensed, TTrial, TMode, TDaysRemaining, TSessionId>(
    TKey key, 
    THasDaw hasDaw, 
    TMidiTimecode midiTimecode, 
    TAudition audition, 
    TReaper reaper, 
    TKnown known, 
    TLicensed licensed, 
    TTrial trial, 
    TMode mode, 
    TDaysRemaining daysRemaining, 
    TSessionId sessionId)
{
    public TKey Key {
        get {
            return _key;
        }
    }

    public THasDaw hasDaw {
        get {
            return _hasDaw;
        }
    }

    public TMidiTimecode MidiTimecode {
        get {
            return _midiTimecode;
        }
    }

    public TAudition audition {
        get {
            return _audition;
        }
    }

    public TReaper reaper {
        get {
            return _reaper;
        }
    }

    public TKnown known {
        get {
            return _known;
        }
    }

    public TLicensed licensed {
        get {
            return _licensed;
        }
    }

    public TTrial trial {
        get {
            return _trial;
        }
    }

    public TMode Mode {
        get {
            return _mode;
        }
    }

    public TDaysRemaining daysRemaining {
        get {
            return _daysRemaining;
        }
    }

    public TSessionId SessionId {
        get {
            return _sessionId;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TKey _key = key;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly THasDaw _hasDaw = hasDaw;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TMidiTimecode _midiTimecode = midiTimecode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TAudition _audition = audition;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TReaper _reaper = reaper;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TKnown _known = known;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TLicensed _licensed = licensed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TTrial _trial = trial;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TMode _mode = mode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TDaysRemaining _daysRemaining = daysRemaining;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TSessionId _sessionId = sessionId;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // As in Result, an instance with any different type argument fails the cast and compares
        // unequal.
        LicenseState<TKey, THasDaw, TMidiTimecode, TAudition, TReaper, TKnown, TLicensed, TTrial, TMode, TDaysRemaining, TSessionId> other = obj as LicenseState<TKey, THasDaw, TMidiTimecode, TAudition, TReaper, TKnown, TLicensed, TTrial, TMode, TDaysRemaining, TSessionId>;
        // Fields are compared from _key to _sessionId, and the first unequal pair stops the chain.
        return this == other || other != null && System.Collections.Generic.EqualityComparer<TKey>.Default.Equals(_key, other._key) && System.Collections.Generic.EqualityComparer<THasDaw>.Default.Equals(_hasDaw, other._hasDaw) && System.Collections.Generic.EqualityComparer<TMidiTimecode>.Default.Equals(_midiTimecode, other._midiTimecode) && System.Collections.Generic.EqualityComparer<TAudition>.Default.Equals(_audition, other._audition) && System.Collections.Generic.EqualityComparer<TReaper>.Default.Equals(_reaper, other._reaper) && System.Collections.Generic.EqualityComparer<TKnown>.Default.Equals(_known, other._known) && System.Collections.Generic.EqualityComparer<TLicensed>.Default.Equals(_licensed, other._licensed) && System.Collections.Generic.EqualityComparer<TTrial>.Default.Equals(_trial, other._trial) && System.Collections.Generic.EqualityComparer<TMode>.Default.Equals(_mode, other._mode) && System.Collections.Generic.EqualityComparer<TDaysRemaining>.Default.Equals(_daysRemaining, other._daysRemaining) && System.Collections.Generic.EqualityComparer<TSessionId>.Default.Equals(_sessionId, other._sessionId);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // This is the same fold as in Result, extended to eleven terms. Each earlier field hash is
        // multiplied by M once more for every later field, so a field's position affects the hash.
        return ((((((((((unchecked(-2081083216 * -1521134295) + System.Collections.Generic.EqualityComparer<TKey>.Default.GetHashCode(_key)) * -1521134295 + System.Collections.Generic.EqualityComparer<THasDaw>.Default.GetHashCode(_hasDaw)) * -1521134295 + System.Collections.Generic.EqualityComparer<TMidiTimecode>.Default.GetHashCode(_midiTimecode)) * -1521134295 + System.Collections.Generic.EqualityComparer<TAudition>.Default.GetHashCode(_audition)) * -1521134295 + System.Collections.Generic.EqualityComparer<TReaper>.Default.GetHashCode(_reaper)) * -1521134295 + System.Collections.Generic.EqualityComparer<TKnown>.Default.GetHashCode(_known)) * -1521134295 + System.Collections.Generic.EqualityComparer<TLicensed>.Default.GetHashCode(_licensed)) * -1521134295 + System.Collections.Generic.EqualityComparer<TTrial>.Default.GetHashCode(_trial)) * -1521134295 + System.Collections.Generic.EqualityComparer<TMode>.Default.GetHashCode(_mode)) * -1521134295 + System.Collections.Generic.EqualityComparer<TDaysRemaining>.Default.GetHashCode(_daysRemaining)) * -1521134295 + System.Collections.Generic.EqualityComparer<TSessionId>.Default.GetHashCode(_sessionId);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null handling matches Result: missing fields appear as empty text in the formatted
        // string.
        object[] values = new object[] {
            _key?.ToString(),
            _hasDaw?.ToString(),
            _midiTimecode?.ToString(),
            _audition?.ToString(),
            _reaper?.ToString(),
            _known?.ToString(),
            _licensed?.ToString(),
            _trial?.ToString(),
            _mode?.ToString(),
            _daysRemaining?.ToString(),
            _sessionId?.ToString()
        };
        // The eleven texts fill the pattern by index in declaration order, from key at 0 to
        // sessionId at 10.
        return string.Format((System.IFormatProvider)null, StringTables.StringTable.TextResource1(), values);
    }
}
