/*
 * Temporarily overrides a value, either in a stored field or through caller-supplied getter and
 * setter delegates, and returns a disposable that puts the earlier value back.
 */
using System;
using System.Diagnostics;

namespace TelveTro.Common
{
    [DebuggerDisplay("{Value}")]
    public sealed class DynamicallyBindable<T>
    {
        public DynamicallyBindable()
        {
        }

        public DynamicallyBindable(T initialValue)
        {
            Value = initialValue;
        }

        public T Value { get; set; }

        public IDisposable BoundTo(T newValue)
        {
            // The old value is captured now, so nested bindings must be disposed in reverse order:
            // from 1, binding 2 then 3 and disposing the outer one first ends at 2.
            var oldValue = Value;
            Value = newValue;
            return new ScopeSentry(() => { Value = oldValue; });
        }

    }

    public class DynamicallyBindableProxy<T>
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;

        public DynamicallyBindableProxy(Func<T> getter, Action<T> setter)
        {
            _getter = getter;
            _setter = setter;
        }

        public T Value
        {
            get { return _getter.Invoke(); }
            set { _setter.Invoke(value); }
        }

        public IDisposable BoundTo(T newValue)
        {
            // Reads through the getter once, at binding time.
            var oldValue = Value;
            Value = newValue;
            return new ScopeSentry(() => { Value = oldValue; });
        }

    }
}
