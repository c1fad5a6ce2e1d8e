// Stand-in for Sparx EA's automation interface (Interop.EA, Collection): not EA. Rows of one kind, loaded when the
// collection property is read, in primary-key order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EA
{
    public class Collection : IEnumerable
    {
        readonly Func<List<object>> _load;
        readonly Func<string, string, object> _addNew;
        readonly Action<short> _delete;
        List<object> _items;

        internal Collection(Func<List<object>> load, Func<string, string, object> addNew = null, Action<short> delete = null)
        {
            _load = load;
            _addNew = addNew;
            _delete = delete;
            _items = load();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public short Count
        {
            get { return (short)_items.Count; }
        }

        public dynamic AddNew(string Name, string Type)
        {
            if (_addNew == null) throw new NotSupportedException("AddNew is not offered by this collection");
            return _addNew(Name, Type);
        }

        public dynamic GetAt(short index)
        {
            return _items[index];
        }

        /// <summary>
        /// Only tagged values are matched here, by their Property column; other items and unknown
        /// names give null, whereas EA finds items of any kind by name.
        /// </summary>
        public object GetByName(string Name)
        {
            return _items.Find(i => i is TaggedValue && ((TaggedValue)i).Property == Name);
        }

        public void Delete(short index)
        {
            if (_delete == null) throw new NotSupportedException("Delete is not offered by this collection");
            _delete(index);
            _items.RemoveAt(index);
        }

        public void Refresh()
        {
            _items = _load();
        }
    }
}
