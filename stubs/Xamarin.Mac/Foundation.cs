// Stand-in for Xamarin.Mac's Foundation namespace (macOS can't be had here): only the members that
// the MBOX Converter calls, with Xamarin.Mac's names and signatures. See AppKit.cs and Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }

    public class NSObject : IDisposable
    {
        public NSObject() { }
        /// <summary>
        /// The native handle is dropped, whereas Xamarin.Mac binds the object to it.
        /// </summary>
        protected NSObject(IntPtr handle) { }

        // Queues the action on the main loop (AppKit.Host), as the real run loop does.
        public void BeginInvokeOnMainThread(Action action) => AppKit.Host.Post(action);

        public void Dispose() { }
    }

    public class NSString : NSObject
    {
        public NSString(string value) { Value = value; }
        public string Value { get; }
    }

    public class NSUrl : NSObject
    {
        public NSUrl(string path) { Path = path; }
        public string Path { get; }
    }

    public struct NSRange
    {
        public NSRange(nint location, nint length) { Location = location; Length = length; }
        public nint Location;
        public nint Length;
    }

    public class NSAttributedString : NSObject
    {
        public NSAttributedString(string text) { Value = text; }
        public string Value { get; }
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string text) : base(text) { }
        /// <summary>
        /// Ignores its arguments, so no attribute is stored, unlike Xamarin.Mac, which applies the
        /// attribute to that range of the text.
        /// </summary>
        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) { }
    }

    public class NSIndexSet : NSObject, IEnumerable<nuint>
    {
        readonly SortedSet<nuint> indexes;
        public NSIndexSet(IEnumerable<nuint> values) { indexes = new SortedSet<nuint>(values); }
        public nuint Count => (nuint)indexes.Count;
        public IEnumerator<nuint> GetEnumerator() => indexes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
