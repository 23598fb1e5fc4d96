/*
 * Wraps a StringBuilder with chainable Add, Insert and Replace calls that return the same
 * instance. Value replaces the whole builder on set. After Dispose the builder is null, so any
 * further call throws NullReferenceException.
 */
using System;
using System.Text;

namespace SELBETO {
	public class PString : IDisposable{
		private StringBuilder sb;

		public PString() {
			sb = new StringBuilder();
		}

		public PString(string _str) {
			sb = new StringBuilder(_str);
		}

		public string Value {
			get {
				return sb.ToString();
			}
			set {
				sb = new StringBuilder(value);
			}
		}
		
		public override string ToString() {
			return sb.ToString();
		}
		/// <summary>
		/// Checks the argument, not this instance.
		/// </summary>
		public bool IsNullOrEmpty(PString _value) {
			return string.IsNullOrEmpty(_value.Value);
		}
		
		public PString Add(string _str) {
			sb.Append(_str);
			return this;
		}
		
		public PString Insert(int _index,string _value) {
			sb.Insert(_index,_value);
			return this;
		}
		
		public PString Replace(string _old,string _new) {
			sb.Replace(_old,_new);
			return this;
		}
		
		public void Dispose() {
			sb = null;
		}
	}
}
