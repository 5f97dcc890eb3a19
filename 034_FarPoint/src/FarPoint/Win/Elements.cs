using System;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.Win
{
	/// <summary>
	/// Specifies a collection of elements that has <see cref="ElementNotify"/> and <see cref="ElementDeletedNotify"/> interfaces.
	/// </summary>
	[Serializable()]
	public class Elements:System.Collections.ICollection
	{
		/// <summary>
		/// This flag is not serialized, so after deserialization it is false and Add matches
		/// existing elements by type and name.
		/// </summary>
		[NonSerialized()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ignoreCheckingType;
		/// <summary>
		/// A collection of elements.
		/// </summary>
		protected System.Collections.ArrayList items;
		/// <summary>
		/// A collection of objects, which support the <see cref="ElementNotify"/> interface.
		/// </summary>
		protected System.Collections.ArrayList elementNotifyList;
		private System.Collections.ArrayList deletedNotifyList;
		private bool doElementNotify = true;
		private bool doElementDeleteNotify = true;


		/// <summary>
		/// Instantiates a new instance of the Elements class.
		/// </summary>
		public Elements()
		{
			// All three lists exist from construction, and the notify methods iterate them without
			// null checks.
			items = new ArrayList();
			elementNotifyList = new ArrayList();
			deletedNotifyList = new ArrayList();
		}

		/// <summary>
		/// Gets the number of items in the collection.
		/// </summary>
		/// <value>
		/// The number of items in the collection.  
		/// </value>
		public virtual int Count
		{
			get
			{
				return items.Count;
			}
		}

		#region element accessor
		/// <summary>
		/// Gets the item at the specified index.
		/// </summary>
		/// <param name="index">The position of the item in the collection to
		/// get.</param>
		/// <value>
		/// The item at the specified index.
		/// </value>
		public virtual object this[int index]
		{
			get
			{
				return items[index];
			}
		}

		/// <summary>
		/// Gets the first item or <b>null</b> if the item is not found
		/// </summary>
		/// <param name="elementName">name of element object to find</param>
		/// <remarks>If there are more than one object that has same name
		/// it returns the first one</remarks>
		public virtual object Find(string elementName)
		{
			// Every item must implement IElement with a non-null Name, or the cast or Equals
			// throws. Only the first match is returned.
			for(int i = 0, n = items.Count ; i < n ; i ++)
			{
				if ((((IElement)items[i]).Name).Equals(elementName))
				{
					return items[i];
				}
			}
			return null;
		}

	[EditorBrowsable(EditorBrowsableState.Never)]
	 protected virtual object Find(object e)
	 {
		// Finds by name alone, ignoring type. Add uses this when ignoreCheckingType is set.
		if (e is ElementWindowless)
			return Find(((ElementWindowless)e).Name);
		else if (e is ElementControl)
			return Find(((ElementControl)e).Name);
		else if(e is ElementContainerControl)
			return Find(((ElementContainerControl)e).Name);
		return null;
	}

	/// <summary>
  ///  Determines whether an element specified is in the collection or not.
	/// </summary>
	/// <param name="element">element object to check .</param>
	/// <returns><b>true</b> if the element supplied is in the collection, otherwise <b>false</b>.</returns>
	public virtual bool Contains(object element)
	{
		return items.Contains(element);
	}

	/// <summary>
  ///  Determines the index of a specific item in the collection.
	/// </summary>
	/// <param name="element">element object to check.</param>
	/// <returns><b>0</b> of higher if the element supplied is in the collection, otherwise <b>-1</b>.</returns>
	public virtual int IndexOf(object element)
	{
		// A null argument gives -1 instead of a search. Matching uses Equals, so an override of
		// Equals on an element changes what counts as found.
		if (element != null)
		{
			for(int i = 0, n = items.Count ; i < n ; i ++)
			{
				if (items[i].Equals(element))
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Gets the first item of specified type or <b>null</b> if the item is not found
	/// </summary>
	/// <param name="t">type of element object to find</param>
	/// <param name="elementName">name of element object to find</param>
	public virtual object FindByType(System.Type t, string elementName)
	{
		for(int i = 0 ; i < items.Count ; i ++)
		{
			// The type must match exactly. A subclass instance with the same name does not count.
			if (items[i].GetType() == t &&
				(((IElement)items[i]).Name).Equals(elementName))
			{
				return items[i];
			}
		}
		return null;
	}
	#endregion // element accessor

	#region Add
	/// <summary>
	/// Adds a object to the end of the collection and returns position.
	/// </summary>
	/// <param name="e">An element to be added. It can be ElementControl,ElementWindowless
	/// or ElementContainerControl</param>
	/// <returns>Added position</returns>
	/// <remarks>Add method stores the element in the collection as it is. If you want
	/// a deep copy of the element to be stored, use the
	/// Add(object e,bool noClone) method and pass false to the second argument.</remarks>
	/// <seealso cref="Add(object,bool)"/>
	public virtual int Add(object e)
	{
		// The single-argument overload stores the caller's object itself rather than a copy.
		return Add(e,true);//to keep backward compatibility
	}

	/// <summary>
	///  Adds a object to the end of the collection.
	/// </summary>
	/// <param name="e">object to be added. It can be ElementControl,ElementWindowless
	/// or ElementContainerControl</param>
	/// <param name="noClone">if passed <b>true</b> then adds object as it is
	/// otherwise creates a deep copy and store it in the collection.</param>
	/// <returns>Added position.</returns>
	public virtual int Add(object e, bool noClone)
	{
		// Listeners are told before validation, so they can receive null or an unsupported object
		// that is then rejected with -1.
		FireElementAddNotify(e);
		object newElem;
		string name;
		int position = -1;
		if (e == null) return position;
		if (noClone == false)
		{
			if (e is ElementControl)
			{
				name = ((ElementControl)e).Name;
				newElem = ((ElementControl)e).Clone();
			}
			else if (e is ElementWindowless)
			{
				name = ((ElementWindowless)e).Name;
				newElem = ((ElementWindowless)e).Clone();
			}
			else if (e is ElementContainerControl)
			{
				name = ((ElementContainerControl)e).Name;
				newElem = ((ElementContainerControl)e).Clone();
			}
			else
			{
				return position;
			}
		}
		else
		{
			if (e is ElementControl)
			{
				name = ((ElementControl)e).Name;
				newElem = (ElementControl)e;
			}
			else if (e is ElementWindowless)
			{
				string eName = ((ElementWindowless)e).Name;
				// Only an uncloned windowless element with the placeholder name gets a generated
				// unique name. The caller's object is renamed in place.
				if (eName == ElementWindowless.DYNAMICNAME)
				{
					((ElementWindowless)e).Name = GetUniqueName((ElementWindowless)e);
				}
				name = ((ElementWindowless)e).Name;
				newElem = (ElementWindowless)e;
			}
			else if (e is ElementContainerControl)
			{
				name = ((ElementContainerControl)e).Name;
				newElem = (ElementContainerControl)e;
			}
			else
			{
				return position;
			}
		}
		object existingElem;
		if (this.ignoreCheckingType)
		{
			existingElem = Find(newElem);
		}
		else
		{
			existingElem = FindByType(newElem.GetType(),name);
		}
		if (existingElem != null)
		{
			// While replacing, element notifications are switched off so that the nested Replace
			// and Insert calls raise none. The single FireElementNotify below then reports the
			// element once. The finally block restores the flag even if Replace throws.
			bool previousDoElementNotify = doElementNotify;
			doElementNotify = false;			
			try
			{
				position = Replace(newElem,existingElem);
			}
			finally
			{
				doElementNotify = previousDoElementNotify;
			}
		}
		else
		{
			// ArrayList.Add returns the new index, which is then returned to the caller.
			position = items.Add(newElem);
		}
		if (position != -1)
		{
			FireElementNotify(newElem);
		}
		return position;
    }
	/// <summary>
	/// Produces the prefix followed by the lowest free number starting at 1. For example, a type
	/// named RectangleShape becomes "rectangle1", or "rectangle2" when "rectangle1" already exists.
	/// </summary>
	private string GetUniqueName(ElementWindowless element)
	{
		string s;
		int i = 1;
		if (element is IDynamicName)
		{
			s = ((IDynamicName)element).GetPrefixName();
		}
		else
		{
			s = element.GetType().Name;
			if (s == null)
			{
				s = element.GetType().Name;
			}
			s = s.ToLower();
			s = s.Replace("shape", "");
		}
		// Uniqueness is checked by name across all types, not just windowless elements.
		while (Find(s + i.ToString()) != null)
		{
			i ++;
		}
		return s + i.ToString();
    }
    #endregion // Add

    #region Insert
	/// <summary>
	/// Insert a object into the speciafied position of the collection.
	/// </summary>
	/// <param name="index">index to insert passed element </param>
	/// <param name="e">object to be inserted. It can be <see cref="ElementControl"/>, <see cref="ElementWindowless"/>,<see cref="ElementContainerControl"/> object</param>
	public virtual void Insert(int index, object e)
	{
		Insert(index,e,true);
	}

	/// <summary>
	/// Insert a object into the speciafied position of the collection.
	/// </summary>
	/// <param name="index">index to insert passed element</param>
	/// <param name="e"> object to be inserted. It can be <see cref="ElementControl"/>, <see cref="ElementWindowless"/>,<see cref="ElementContainerControl"/> object</param>
	/// <param name="noClone">if passed <b>true</b> then insert element as it is
	/// otherwise create a deep copy and store it in the collection.</param>
	public virtual void Insert(int index, object e, bool noClone)
	{
		// As in Add, listeners hear about the object before it is checked.
		FireElementAddNotify(e);
		object newElem;
		string name;
		if (noClone == false)
		{
			if (e is ElementControl)
			{
				name = ((ElementControl)e).Name;
				newElem = ((ElementControl)e).Clone();
			}

			else if (e is ElementWindowless)
			{
				name = ((ElementWindowless)e).Name;
				newElem = ((ElementWindowless)e).Clone();
			}
			else if (e is ElementContainerControl)
			{
				name = ((ElementContainerControl)e).Name;
				newElem = ((ElementContainerControl)e).Clone();
			}
			else
			{
				return;
			}
		}
		else
		{
			if (e is ElementControl)
			{
				name = ((ElementControl)e).Name;
				newElem = (ElementControl)e;
			}
			else if (e is ElementWindowless)
			{
				name = ((ElementWindowless)e).Name;
				newElem = (ElementWindowless)e;
			}
			else if (e is ElementContainerControl)
			{
				name = ((ElementContainerControl)e).Name;
				newElem = (ElementContainerControl)e;
			}
			else
			{
				return;
			}
		}
		object existingElem;
		existingElem = FindByType(newElem.GetType(),name);
		if (existingElem != null)
		{
			if ((index != items.IndexOf(newElem)) && 0 <= index && index < items.Count - 1)
			{
				items.Remove(newElem);
				items.Insert(index,newElem);
			}
		}
		else
		{
			// index equal to Count appends. Any other out-of-range index inserts nothing.
			if (0 <= index && index < items.Count)
			{
				items.Insert(index,newElem);
			}
			else if (index == items.Count)
			{
				items.Add(newElem);
			}
		}
		if (newElem != null)
		{
			FireElementNotify(newElem);
		}
	}
	#endregion // Insert

	#region Remove
	/// <summary>
	/// Removes all elements from the <b>Elements</b> collection.
	/// </summary>
	public virtual void Clear()
	{for (int i = 0; i < items.Count; i ++)
		{
			// Both notifications are raised for every item while the collection is still intact.
			// The list is emptied only afterwards.
			FireElementDeletingNotify(items[i]);
			FireElementDeletedNotify(items[i]);
		}
		items.Clear();
	}

	/// <summary>
  ///  Removes a specified element from the collection.
	/// </summary>
	/// <param name="e">an element to remove, it must be element of ElementControl,
	/// ElementWindowless type, otherwise nothing happens</param>
	public virtual void Remove(object e)
	{
		// Notifications are raised before removal and are not skipped when e is absent from the
		// collection.
		FireElementDeletingNotify(e);
		FireElementDeletedNotify(e);
		items.Remove(e);
	}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void MoveItemInternal(int currentIndex, int newIndex)
		{
				// A negative currentIndex does nothing. newIndex is read after the removal has
				// shifted later items down. For example, with 4 items, moving 0 to 3 leaves 3
				// items, so 3 is out of range and the item is appended.
				if (currentIndex > - 1)
				{
						object o = items[currentIndex];
						items.RemoveAt(currentIndex);
						if (newIndex < 0 || newIndex >= items.Count)
						{
								items.Add(o);
						}
						else
						{
								items.Insert(newIndex, o);
						}
				}
		}

	/// <summary>
  ///  Removes the element at the specified index of the collection.
	/// </summary>
	/// <param name="index">index to remove element. 
	/// Zero (0) is the index of the first element.</param>
	public virtual void RemoveAt(int index)
	{
		// ReplaceAt turns this off when the removed object is still held at another index.
		if (doElementDeleteNotify)
		{
			FireElementDeletingNotify(items[index]);
			FireElementDeletedNotify(items[index]);
		}
		items.RemoveAt(index);
	}

	/// <summary>
	/// Removes specified elements from the collection.
	/// </summary>
	/// <param name="elementName">The name of the element object to 
	/// remove from the collection.</param> 
	public virtual void RemoveByName(string elementName)
	{
		for (int i = 0 ; i < items.Count ; i ++)
		{
			if (((IElement)items[i]).Name.Equals(elementName))
			{
				RemoveAt(i);
				return;
			}
		}
	}
	#endregion // Remove

	#region Replace
	/// <summary>
	/// Replace object in collection with newObj object
	/// </summary>
	/// <param name="newObj">a object replaces oldObj object</param>
	/// <param name="oldObj">a object which is to be replaced with newObj</param>
	/// <returns>Replaced position</returns>
	/// <remarks>It does not clone newObj, so if you want to clone newObj you should do it manually</remarks>
	public virtual int Replace(object newObj, object oldObj)
	{
		for (int i = 0 ; i < items.Count ; i ++)
		{
			// Matches by reference, not by Equals. The result is -1 when either object is not an
			// IElement.
			if (items[i] == oldObj && items[i] is IElement && newObj is IElement)
			{
				IElement newElement = (IElement)newObj;
				// Removing and then inserting at the same index keeps the position. Both steps
				// raise their own notifications unless Add has suppressed them.
				RemoveAt(i);
				Insert(i,newElement);
				FireElementNotify(newObj);
				return i;
			}
		}
		return -1;
	}
	public virtual bool ReplaceAt(int index, object newObj)
	{
		if (index >= 0 && index < Count && items[index] is IElement && newObj is IElement)
		{
			IElement oldElement = (IElement)items[index];
			IElement newElement = (IElement)newObj;
			bool e = true;
			// If the old element is still present at another index after removal, delete
			// notifications are suppressed because it has not really left the collection.
			for (int i = 0 ; i < items.Count ; i ++)
			{
				if (i != index)
				{
					if (items[i] == oldElement)
					{
						e = false;
						break;
					}
				}
			}
			bool temp = doElementDeleteNotify;
			doElementDeleteNotify = e;
			RemoveAt(index);
			doElementDeleteNotify = temp;
			Insert(index,newElement);
			FireElementNotify(newObj);
			return true;
		}
		return false;
	}
	#endregion

	#region Notify delegates/events
	/// <summary>
	/// To handle ElementAddNotify event.
	/// </summary>
	public delegate void ElementAddNotifyEventHandler(object sender, ElementAddNotifyEventArgs e);

	private event ElementAddNotifyEventHandler elementAddNotify;
  /// <summary>
  /// Occurs when the collection begin to add an element.
  /// </summary>
  public event ElementAddNotifyEventHandler ElementAddNotify
	{
		add
		{
			elementAddNotify += value;
		}
		remove
		{
			elementAddNotify -= value;
		}
	}

	/// <summary>
	/// To handle ElementDeletingNotify events.
	/// </summary>
	public delegate void ElementDeletingNotifyEventHandler(object sender, ElementDeletingNotifyEventArgs e);

	private event ElementDeletingNotifyEventHandler elementDeletingNotify;
	/// <summary>
	/// Occurs when the collection begin to delete an element.
	/// </summary>
	public event ElementDeletingNotifyEventHandler ElementDeletingNotify
	{
		add
		{
			elementDeletingNotify += value;
		}
		remove
		{
			elementDeletingNotify -= value;
		}
	}
	#endregion

	#region private
	/// <summary>
	/// Gets an enumerator that can iterate through the collection, returning
	/// only the specified elements.
	/// </summary>
	/// <param name="index">zero based start index to enumerate</param>
	/// <param name="count">number of items to enumerate</param>
	/// <returns>An <code>IEnumerator</code> that can iterate through the
	/// collection.</returns>
	public virtual System.Collections.IEnumerator GetEnumerator(int index, int count)
	{
		return items.GetEnumerator(index,count);
	}

	/// <summary>
	/// Gets an enumerator that can iterate through the collection.
	/// </summary>
	/// <returns>An <code>IEnumerator</code> that can iterate through the
	/// collection.</returns>
	public virtual System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	/// <summary>
	/// Adds the specifies object for the collection of objects that implement for
	/// the ElementNotify interface.
	/// </summary>
	/// <param name="target">ElementNotify object to add</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void AddNotify(IElementNotify target)
	{
		if (elementNotifyList == null)
		{
			elementNotifyList = new ArrayList();
		}
		elementNotifyList.Add(target);
	}

	/// <summary>
	/// Removes the specifies object from the collection of objects that implement for
	/// the ElementNotify interfaces.
	/// </summary>
	/// <param name="target">ElementNotify object to remove</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void RemoveNotify(IElementNotify target)
	{
		elementNotifyList.Remove( target );
	}

	/// <summary>
	///  Raises the <b>ElementAddNotify</b> event 
	/// </summary>
	/// <param name="element">object to pass the <b>ElementAddNotify</b> event</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void FireElementAddNotify(object element)
	{
		if (elementAddNotify != null)
		{
			elementAddNotify(this, new ElementAddNotifyEventArgs(element));
		}
	}

	/// <summary>
	/// Raises the <b>ElementDeletingNotify</b> event 
	/// </summary>
	/// <param name="element">object to pass the <b>ElementDeletingNotify</b> event</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void FireElementDeletingNotify(object element)
	{
		if (elementDeletingNotify != null)
		{
			elementDeletingNotify(this, new ElementDeletingNotifyEventArgs(element));
		}
	}

	/// <summary>
	/// Raises the <b>ElementNotify</b> event 
	/// </summary>
	/// <param name="elem">object to pass the <b>ElementNotify</b> event</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void FireElementNotify(object elem)
	{
		if (doElementNotify)
		{
			// Listeners are called in registration order. Adding or removing a listener from
			// inside a callback changes the list during the foreach and throws.
			foreach(IElementNotify o in elementNotifyList)
			{
				o.ElementNotify(this,elem);
			}  // end of foreach object
		}  // end of if doElementNotify
	}

	/// <summary>
	/// Adds the specified element to the collection of elements that implement the ElementDeletedNotify interface
	/// </summary>
	/// <param name="target">ElementDeletedNotify element to add</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void AddDeletedNotify(IElementDeletedNotify target)
	{
		// The list is recreated when null, so registering always succeeds.
		if (deletedNotifyList == null)
		{
			deletedNotifyList = new ArrayList();
		}
		deletedNotifyList.Add(target);
	}

	/// <summary>
	/// Removes the specified element from the collection of elements that implement the ElementDeletedNotify interface
	/// </summary>
	/// <param name="target">ElementDeletedNotify element to remove</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void RemoveDeletedNotify(IElementDeletedNotify target)
	{
		deletedNotifyList.Remove( target );
	}

	/// <summary>
	/// Fires the ElementDeletedNotify event 
	/// </summary>
	/// <param name="elem">object to pass the ElementDeletedNotify event</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void FireElementDeletedNotify(object elem)
	{
		// No suppression flag is checked here. RemoveAt checks doElementDeleteNotify before
		// calling this.
		foreach(IElementDeletedNotify o in deletedNotifyList)
		{
			o.ElementDeletedNotify(this,elem);
		}
	}

	#endregion private

	/// <summary>
	/// A class for the ElementAddNotify event's event argument.
	/// </summary>
	public class ElementAddNotifyEventArgs
	{
		private object _element;
		/// <summary>
		/// Gets the element that is being added from Elements collection.
		/// </summary>
		public object Element
		{
			get
			{
				return this._element;
			}
		}
		/// <summary>
		/// Creates a new instance of ElementAddNotifyEventArgs class.
		/// </summary>
		public ElementAddNotifyEventArgs(object element)
		{
			this._element = element;
		}
	}

	/// <summary>
	/// A class for the ElementDeletingNotify event's event argument.
	/// </summary>
	public class ElementDeletingNotifyEventArgs
	{
		private object _element;
		/// <summary>
		/// Gets the element that is being deleted from Elements collection.
		/// </summary>
		public object Element
		{
			get
			{
				return this._element;
			}
		}
		/// <summary>
		/// Creates a new instance of ElementDeletingNotifyEventArgs
		/// </summary>
		public ElementDeletingNotifyEventArgs(object element)
		{
			this._element = element;
		}
	}

	/// <summary>
	/// Supports a simple iteration over a <see cref="Elements"/> enumeration. It is intended to be used by the derived classes.
	/// </summary>
	protected class ElementEnumerator : IEnumerator
	{
	/// <summary>
	/// target Elements object of the current ElementEnumerator object.
	/// </summary>
		protected Elements elements;
		/// <summary>
		/// current element iterator for the current ElementEnumerator object.
		/// </summary>
		protected int index;
		/// <summary>
		/// returnIndex is for row/column specification when enumeration returned from 
		/// RangeRows.Items() or RangeColumns.Items() is enumerated.
		/// </summary>
		protected bool returnIndex;
		/// <summary>
		/// min of the range(inclusive)
		/// </summary>
		protected int min;
		/// <summary>
		/// max of the range(inclusive)
		/// </summary>
		protected int max;

		/// <summary>
		/// Instantiates a new instance of the ElementEnumerator class.
		/// </summary>
		/// <param name="elementArray">an Elements object</param>
		public ElementEnumerator(Elements elementArray)
		{
			if (elementArray == null)
			{
        throw new System.InvalidOperationException(FpWinResource.ResourceManager.GetString("FpWin.NullEnumeratorList"));
			}
			this.elements = elementArray;
			returnIndex = false;
			min = 0;
			// By default the whole collection is covered. The wider constructor replaces min and
			// max after this call, but Reset() has already run with min 0.
			max = elements.Count;
			Reset();
		}

		/// <summary>
		/// Instantiates a new instance of the ElementEnumerator class.
		/// </summary>
		/// <param name="elementArray">an Elements object</param>
		/// <param name="returnIndex">
		/// returnIndex has to be true when enumeration returned from 
		/// RangeRows.Items() or RangeColumns.Items() 
		/// </param>
		/// <param name="startIndex">
		///min of the range(inclusice)
		/// </param>
		/// <param name="endIndex">
		/// max of the range(inclusive)
		/// </param>
		public ElementEnumerator(Elements elementArray, bool returnIndex, int startIndex, int endIndex)
			: this(elementArray)
		{
			this.returnIndex = returnIndex;
			min = startIndex;
			max = endIndex;
		}

		public virtual object Current
		{
			get
			{
				int m = elements != null ? elements.Count : 0;
				if ((index < 0) || (index > m))
				{
          throw new System.InvalidOperationException(FpWinResource.ResourceManager.GetString("FpWin.OutOfRange"));
				}

				if (elements != null)
				{
					return elements[index];
				}
				else
				{
					return null;
				}
			}
		}

		public virtual bool MoveNext()
		{
			// The end point is the smaller of max and the last index. For example, with min 2, max
			// 4 and 10 items, the enumerator yields 2, 3 and 4. With 3 items it yields only 2.
			int n = elements != null ? Math.Min(elements.Count - 1, max) + 1 : 0;
			if (elements == null)
			{
				return false;
			}
			if (index < n)
			{
				index++;
			}
			return (index < n);
		}

		public virtual void Reset()
		{
			// The index starts one before min, so the first MoveNext lands on min.
			index = (min) - 1;
		}

	}

	#region ICollection
	/// <summary>
	/// Copies the collection to an <see cref="System.Array"/>, starting at a particular <see cref="System.Array"/> index.
	/// </summary>
	/// <param name="array"> The one-dimensional <see cref="System.Array"/> that is the destination of the elements copied from the collection. The <see cref="System.Array"/> must have zero-based indexing.</param>
	/// <param name="index"> The zero-based index in array at which copying begins.</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void CopyTo(System.Array array, int index)
	{
		items.CopyTo(array, index);
	}
	/// <summary>
	/// Gets a value indicating whether access to the collection is synchronized (thread safe).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool IsSynchronized
	{
		// The collection does no locking itself. Callers that share it across threads must lock on
		// SyncRoot.
		get { return false; }
	}
	/// <summary>
	/// Gets an object that can be used to synchronize access to the collection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public object SyncRoot
	{
		get { return this; }
	}
	/// <summary>
	/// Adds the specified objects.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void AddRange(object[] items)
	{
		if (items ==null)
		{
			// A null array throws. Each item goes through Add(object), so items are stored
			// uncloned and one with the same type and name replaces the existing element.
			throw new System.NullReferenceException(FpWinResource.ResourceManager.GetString("FpWin.NullItems"));
		}
		foreach (object item in items)
		{
			Add(item);
		}
	}
	#endregion ICollection
	}
}
