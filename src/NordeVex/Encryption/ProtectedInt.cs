using UnityEngine;
using System;

namespace NordeVex.Encryption
{ 
    public struct ProtectedInt : IConvertible, ProtectedValue
    {
        private int m_value, m_value_comp, m_value_rand, m_value_checksum;
        private int m_default_value, m_default_value_comp, m_default_value_rand, m_default_value_checksum;
        private bool m_compromised;
        
        /// <summary>
        /// Creates a protectedint with an initial value(and default value);
        /// </summary>
        public ProtectedInt(int initial_value, int default_value)
		{
			/**
			* For each member value
			* Calculate its complement
			* Calculate a random value, in an acceptable range
			* Calculate a checksum value(using xor)
			* Also for our defaults (which will be used in case of corruption) we'll do the same operation
			*/
			
			m_compromised = false;
			
			m_value = initial_value;
			m_value_comp = ~initial_value;
			m_value_rand = new System.Random().Next();
			m_value_checksum = m_value_comp ^ m_value_rand;

			m_default_value = default_value;
			m_default_value_comp = ~default_value;
			m_default_value_rand = new System.Random().Next();
			m_default_value_checksum = m_default_value_comp ^ m_default_value_rand;
		}
		
		/// <summary>
        /// Creates a protectedint with an initial value.
        /// </summary>
        public ProtectedInt(int initial_value) : this(initial_value, 0)
		{ }
		
		public bool isCompromised(){
			return m_compromised;
		}
		
		public void resetCompromised(){
			m_compromised = false;
		}
		
		#region Object Overriden Methods
		public override bool Equals(System.Object obj)
		{
			return obj is ProtectedInt && this == (ProtectedInt)obj;
		}
		
		public override int GetHashCode()
		{
			return getValue().GetHashCode();
		}
		
		public override string ToString(){
			return getValue().ToString();
		}
		#endregion
		
		private void calculateValue(int value){
			m_value = value;
			m_value_comp = ~value;
			m_value_rand =  UnityEngine.Random.Range( int.MinValue,int.MaxValue);
			m_value_checksum = m_value_comp ^ m_value_rand;
		}

		private int getValue()
		{
			m_compromised |= handleCompromise();

			return m_value;
		}
		
		/**
		 * Handle malicious code modifying memory by cheat tools
		 * What's going on: 
		 * Sometimes cheat tools are scanning ints that have been changed in unexpected ways
		 * So basically, we take care of that by maintaining a backup value in the complement
		 * containing the reverse bits
		 * @return {Boolean} Returns true if there has been a change possibly by a cheat
		 */
		
		private bool handleCompromise( ){
			// A default-initialized ProtectedInt (every field zero) holds 0, as an int would
			if( m_value == 0 && m_value_comp == 0 && m_value_rand == 0 && m_value_checksum == 0 ){
				this = new ProtectedInt(0);
				return false;
			}

			// We'll check if value and complement match
			if( compareValue() ){
				//That means there were're no changes
				// But let's check if someone changed our complement and our random value, because we need that to look real 
				// by checking the checksum between the rand and the complement
				
				if(checkComp()){
					//There is no change
					return false;
				}
				else{
					//That means that everything matches but the checksum so let it slide
					//but we should recalculate the default values also, just in case it was those that changed
					getDefaultValue();
					return true;
				}
			}
			else{
				//if value and complement don't match let's check if complement and checksum match,
				//because that means that the value is actually the one compromised: it doesn't match with its complement but the complement does match its checksum
				if(checkComp()){
					m_value = ~m_value_comp;
					return true;
				}
				else if(checkValue()){
					//if the compvalue checksum fails we can still check if the value is alright we let that pass, and update the broken one
					//however, that probably means that there is also an error in the rand part of the compvalue
					m_value_comp = ~m_value;
					return true;
				}
				else{
					//if everything fails we will reset the value to our default value
					m_value = getDefaultValue();
					return true;	
				}
			}
		}
		
		/**
		 * Compares the value and its complement to see if they match
		 * @returns {Boolean} Returns if the value and complement passed the test
		 */
		private bool compareValue(){
			return m_value == ~m_value_comp;
		}
		
		/**
		 * Compares a value against its complement and random number to see if they match
		 * @returns {Boolean} Returns if the value passed the test
		 */
		private bool checkValue(){
			return (~m_value ^ m_value_rand) == m_value_checksum;
		}
		
		/**
		 * Compares the complement against the random number to see if they match
		 * @returns {Boolean} Returns if the complement passed the test
		 */
		private bool checkComp(){
			return (m_value_comp ^ m_value_rand) == m_value_checksum;
		}
		
		//DEFAULT
		/**
		 * Calculates the value and its complement and checksum by following the same
		 * principles the initial creation
		 * @param {int} The value to be calculated and stored as the default
		 */
		
		private void calculateDefaultValue(int value){
			m_default_value = value;
			m_default_value_comp = ~value;
			m_default_value_rand =  UnityEngine.Random.Range( int.MinValue,int.MaxValue);
			m_default_value_checksum = m_default_value_comp ^ m_default_value_rand;
		}
		
		/**
		 * Returns the default value stored, and also handles several cases of
		 * the value being compromised but a match available.
		 * What this function covers (scenarios): 
		 * Cheating app does some scan and modifies the value of {value}
		 * Cheating app detects checksum { value ^ rand }, also modifies value and rand
		 * Cheating app detects checksum and value and modifies complement
		 * Cheating app tries to mess around default value...
		 * @return {int} The value, or the default if no match were found
		 */
		
		private int getDefaultValue(){
			// The general case would be to check if value and complement match
			// (in which case we assume the value itself will, too) and return the value
			if(compareDefaultValue()){
				// after which we will check if the complement and the
				// random number match against the checksum and continue the operation
				// as planned if so
				if(checkDefaultComp()){
				
				}
				else{
					//if we don't match then we still have a correct value in place so we can update it again, no probs 
					calculateDefaultValue(m_default_value);
				}
			}
			else if(checkDefaultComp()){
					//it looks like this time our value is the one that's been modified
					//not such a problem, since we have the complement that we can still use...
					m_default_value = ~m_default_value_comp;
				}
				else if(checkDefaultValue()){
						//this other case doesn't look too nice, our default value is safe but together with the complement we dont seem to have the same luck
						// we can still recalculate those to return the correct one back
						calculateDefaultValue(m_default_value);
					}
					else{
						//there are very low chances of we reaching up to here, but you know, the cracker might be a genius and still have some
						//trick up in its sleeve: in that case we'll just reset the value
						calculateDefaultValue(0);	
					}
			
			return m_default_value;
		}
		
		/**
		 * Compares the default value and its complement to see if they match
		 * @returns {Boolean} Returns if the default value and complement passed the test
		 */
		private bool compareDefaultValue(){
			return m_default_value == ~m_default_value_comp;
		}
		
		/**
		 * Compares the default value against its complement and random number to see if they match.
		 * @returns {Boolean} Returns if the default value passed the test
		 */
		private bool checkDefaultValue(){
			return (~m_default_value ^ m_default_value_rand) == m_default_value_checksum;
		}
		
		/**
		 * Compares the default complement against the random number to see if they match
		 * @returns {Boolean} Returns if the default complement passed the test
		 */
		private bool checkDefaultComp(){
			return (m_default_value_comp ^ m_default_value_rand) == m_default_value_checksum;
		}
		
		#region IConvertible Methods
		public System.TypeCode GetTypeCode ()
        {
            return TypeCode.Int32;
        }

        //====

        public bool ToBoolean (IFormatProvider provider)
        {
            return getValue() != 0;
        }

        public byte ToByte (IFormatProvider provider)
        {
            return (byte)getValue();
        }
		
        public char ToChar (IFormatProvider provider)
        {
            return (char)getValue();
        }
		
        public DateTime ToDateTime (IFormatProvider provider)
        {
            return new DateTime(getValue());
        }
		
        public decimal ToDecimal (IFormatProvider provider)
        {
            return getValue();
        }
		
        public double ToDouble (IFormatProvider provider)
        {
            return getValue();
        }
		
        public short ToInt16 (IFormatProvider provider)
        {
            return (short)getValue();
        }
		
        public int ToInt32 (IFormatProvider provider)
        {
            return getValue();
        }
		
        public long ToInt64 (IFormatProvider provider)
        {
            return getValue();
        }
		
        public sbyte ToSByte (IFormatProvider provider)
        {
            return (sbyte)getValue();
        }
		
        public float ToSingle (IFormatProvider provider)
        {
            return getValue();
        }
		
        public String ToString (IFormatProvider provider)
        {
            return getValue().ToString();
        }
		
        public object ToType (Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(getValue(), conversionType);
        }
		
        public ushort ToUInt16 (IFormatProvider provider)
        {
            return (ushort)getValue();
        }
		
        public uint ToUInt32 (IFormatProvider provider)
        {
            return (uint)getValue();
        }
		
        public ulong ToUInt64 (IFormatProvider provider)
        {
            return (ulong)getValue();
        }
		#endregion
		
		#region Operators
		/**
		 * Operators
		 * We override every operator for full compatibility
		 */
		//unary
		public static ProtectedInt operator ~ (ProtectedInt c1)
		{
			return new ProtectedInt(~c1.getValue(),c1.getDefaultValue());
		}
		
		//unary
		public static ProtectedInt operator ++ (ProtectedInt c1)
		{
			return new ProtectedInt(c1.getValue()+1,c1.getDefaultValue());
		}
		
		//unary
		public static ProtectedInt operator -- (ProtectedInt c1)
		{
			return new ProtectedInt(c1.getValue()-1,c1.getDefaultValue());
		}

		/**
		 * Operators
		 * We override every operator for full compatibility
		 */
		public static ProtectedInt operator + (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() + c2.getValue(),c1.getDefaultValue());
		}

		public static ProtectedInt operator + (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() + c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator - (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() - c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator - (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() - c2,c1.getDefaultValue());
		}
		
		//unary
		public static ProtectedInt operator - (ProtectedInt c1)
		{
			return new ProtectedInt(-c1.getValue(),c1.getDefaultValue());
		}

		public static ProtectedInt operator * (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() * c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator * (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() * c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator / (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() / c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator / (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() / c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator % (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() % c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator % (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() % c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator & (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() & c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator & (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() & c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator | (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() | c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator | (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() | c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator ^ (ProtectedInt c1, ProtectedInt c2)
		{
			return new ProtectedInt(c1.getValue() ^ c2.getValue(),c1.getDefaultValue());
		}
		
		public static ProtectedInt operator ^ (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() ^ c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator << (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() << c2,c1.getDefaultValue());
		}

		public static ProtectedInt operator >> (ProtectedInt c1, int c2)
		{
			return new ProtectedInt(c1.getValue() >> c2,c1.getDefaultValue());
		}

		public static bool operator == (ProtectedInt c1, ProtectedInt c2)
		{
			return c1.getValue() == c2.getValue();
		}
		
		public static bool operator == (ProtectedInt c1, int c2)
		{
			return c1.getValue() == c2;
		}

		public static bool operator != (ProtectedInt c1, ProtectedInt c2)
		{
			return !(c1.getValue() == c2.getValue());
		}
		
		public static bool operator != (ProtectedInt c1, int c2)
		{
			return !(c1.getValue() == c2);
		}

		public static bool operator > (ProtectedInt c1, ProtectedInt c2)
		{
			return c1.getValue() > c2.getValue();
		}
		
		public static bool operator > (ProtectedInt c1, int c2)
		{
			return c1.getValue() > c2;
		}

		public static bool operator >= (ProtectedInt c1, ProtectedInt c2)
		{
			return c1.getValue() >= c2.getValue();
		}
		
		public static bool operator >= (ProtectedInt c1, int c2)
		{
			return c1.getValue() >= c2;
		}

		public static bool operator < (ProtectedInt c1, ProtectedInt c2)
		{
			return c1.getValue() < c2.getValue();
		}
		
		public static bool operator < (ProtectedInt c1, int c2)
		{
			return c1.getValue() < c2;
		}

		public static bool operator <= (ProtectedInt c1, ProtectedInt c2)
		{
			return c1.getValue() <= c2.getValue();
		}
		
		public static bool operator <= (ProtectedInt c1, int c2)
		{
			return c1.getValue() <= c2;
		}
		#endregion

		#region Casting Operators
		//single
		public static implicit operator ProtectedInt(char val)
		{
			return new ProtectedInt(val, default(int));
		}
		
		public static explicit operator char(ProtectedInt val)
		{
			return (char)val.getValue();
		}
		
		//single
		public static implicit operator ProtectedInt(short val)
		{
			return new ProtectedInt(val, default(int));
		}
		
		public static explicit operator short(ProtectedInt val)
		{
			return (short)val.getValue();
		}
		
		//single
		public static implicit operator ProtectedInt(int val)
		{
			return new ProtectedInt(val, default(int));
		}
		
		public static implicit operator int(ProtectedInt val)
		{
			return val.getValue();
		}
		
		//single
		public static implicit operator ProtectedInt(long val)
		{
			return new ProtectedInt(checked((int)val), default(int));
		}
		
		public static explicit operator long(ProtectedInt val)
		{
			return val.getValue();
		}
        #endregion
    }
}
