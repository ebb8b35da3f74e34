using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Each proxy wraps one attribute of a Revit document and carries the scripting root it was
    /// created under, so both fields are set before any abstract member is called.
    /// </summary>
    public abstract class AttributeProxy : ContextObject, IComparable<AttributeProxy>
    {
        protected ScriptingRootProxy scriptingRoot;
        protected Document document;

        /// <summary>
        /// Call before any other member, since the underlying Revit object can be deleted while the
        /// proxy still exists.
        /// </summary>
        public abstract bool IsValid();

        public abstract string GetName();

        public abstract IList<AttributeProxy> GetAttributes();

        public abstract int GetAttributeType();

        public abstract int GetAttributeClass();

        public abstract object GetValue();

        /// <summary>
        /// Returns a status code instead of throwing, so callers must check it.
        /// </summary>
        public abstract int SetValue(object value);

        /// <summary>
        /// When true, SetValue is not expected to change the value.
        /// </summary>
        public abstract bool IsReadOnly();
    }

    public class ElementBoundingBoxParameterProxy
        : BoundingBoxParameterProxy
    {
        private Element element;
        private string name;
    }

    public class FamilySymbolProxy
        : ModelRepresentationProxy
    {
        private FamilySymbol familySymbol;
    }

    public class FamilyTypeBoundingBoxParameterProxy
        : BoundingBoxParameterProxy
    {
        private FamilyType familyType;
        private string name;
    }

    /// <summary>
    /// Callers should call Supports with a format before Export, because Export takes no format
    /// argument.
    /// </summary>
    public interface FileExporter
    {
        bool Supports(string format);
        void Export(Document document, string filePath, IDictionary<string, string> options);
    }

    public static class GuiNativeMethods
    {
        /// <summary>
        /// SetLastError is set on every import, so after a failed call Marshal.GetLastWin32Error
        /// returns the Win32 error code for that call.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetParent(IntPtr hwndChild, IntPtr hwndNewParent);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hwnd, int x, int y, int cx, int cy, bool repaint);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowPos(IntPtr hwnd, int hwndInsertAfter, int x, int y, int cx, int cy, int flags);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowLong(IntPtr hwnd, int nIndex, int value);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr InvalidateRect(IntPtr hwnd, IntPtr rect, bool erase);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyWindow(IntPtr hwnd);
    }

    public enum HvacConnectorDesignation
    {
        Global,
        System,
        Supply,
        Return,
        Exhaust
    }

    public class MaterialInternalUnitsValueConverter
        : MaterialValueConverter
    {
        private string sourceUnit;
    }

    public class MaterialParameterValueSetter
        : MaterialValueSetter
    {
        private string parameterName;
    }

    public class MaterialPhysicalAssetParameterValueSetter
        : MaterialValueSetter
    {
        private string name;
    }

    public class MaterialPropertyValueSetter
        : MaterialValueSetter
    {
        private string propertyName;
    }

    public class MaterialThermalAssetParameterValueSetter
        : MaterialValueSetter
    {
        private string name;
    }

    /// <summary>
    /// Unlike HvacConnectorDesignation, this has no Exhaust member, so the two enums cannot be cast
    /// into each other for every value.
    /// </summary>
    public enum PipeConnectorDesignation
    {
        Global,
        System,
        Supply,
        Return
    }

    public enum PipeConnectorFunction
    {
        E,
        A,
        U,
        B
    }

    public enum ReferenceDirection
    {
        XAxis,
        YAxis,
        ZAxis
    }

    public enum ReferenceOrientation
    {
        Aligned,
        Unaligned
    }

    /// <summary>
    /// The query and user data arrive as raw native pointers whose lifetime belongs to the caller,
    /// so Execute should not keep them after it returns.
    /// </summary>
    public abstract class SelectionQueryCallbackProxy : ContextObject
    {
        protected ScriptingRootProxy scriptingRoot;

        public abstract string Execute(IntPtr queryPtr, IntPtr userDataPtr);
    }

    public interface TypeConversion
    {
        Type SourceType { get; }
        Type TargetType { get; }
        string Convert(string sourceValue);
    }

    /// <summary>
    /// Close and Raise return status codes; position and size are reported as integers.
    /// </summary>
    public abstract class WindowProxy : ContextObject
    {
        protected ScriptingRootProxy scriptingRoot;

        public abstract int Close();
        public abstract int Raise();
        public abstract int GetX();
        public abstract int GetY();
        public abstract int GetWidth();
        public abstract int GetHeight();
    }
}
