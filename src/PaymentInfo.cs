/*
 * Holds one card payment: holder, card number, token, expiry, CVV, billing address, approval and
 * reference values, and transaction type. It is marked serializable and derives from taldeNiaBase.
 * Most members are plain get/set pairs. CreditCardNo keeps the card number and CCTokenNo in step:
 * setting a new valid card number clears the token, and reading a non-card value may copy it into
 * the token. The full constructor sets the token before the card number so this rule also applies
 * to constructor arguments.
 */
#region assemblies
using System;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
#endregion

namespace braviRel
{
	[Serializable()]
	public class PaymentInfo : taldeNiaBase
	{
		string m_nameOnCard = null;
        
        private string m_creditCardNo = null;
		string m_expDate = null;
		string m_cvvCode = null;
		string m_address1 = null;
		string m_address2 = null;
		string m_city = null;
		string m_state = null;
		string m_postalCode = null;
		string m_approvalCode = null;
		string m_referenceVal = null;
		bool m_keyedIn = false;
        string m_ccLast4Digits = null;
        private string m_swipeInfo = String.Empty;
        private string m_ccTokenNo = String.Empty;
        private int m_transactionType;
        private string m_amount;
        private string _oldCreditCard = String.Empty;

        public string OldCreditCard
        {
            get { return _oldCreditCard; }
            set { _oldCreditCard = value; }
        }

        public string CCTokenNo
        {
            get { return m_ccTokenNo; }
            set { m_ccTokenNo = value; }
        }
		public string Amount
		{
			get { return m_amount; } 
			set { m_amount = value; }
		}
        
        public string NameOnCard
		{
			get { return m_nameOnCard; } 
			set { m_nameOnCard = value; }
		}
        
		public string CreditCardNo
		{
            // Reading has a side effect. A non-empty value that is not a valid card number and
            // that TokenProvider.CheckZenraLixToken rejects is treated as a token and copied into
            // m_ccTokenNo.
            get 
			{
                // A valid card number is returned as stored and leaves the token untouched.
                if (Utils.isValidCreditCard(m_creditCardNo))
				{
					return m_creditCardNo;
				}
                else if (!Utils.IsStringEmptyOrNull(m_creditCardNo) && !TokenProvider.CheckZenraLixToken(m_creditCardNo))
                {
                    m_ccTokenNo = m_creditCardNo;
                }
				return m_creditCardNo;
			} 
            set
            {
                // Clears the token in two cases: a valid number set while none is stored, or a
                // valid number replacing a different valid one. For example, with nothing stored,
                // setting valid A clears it; with A stored, setting valid B clears it. Setting A
                // again, an invalid value or an empty value keeps the token.
                if ((Utils.IsStringEmptyOrNull(m_creditCardNo) && Utils.isValidCreditCard(value)) ||
                    (!Utils.IsStringEmptyOrNull(m_creditCardNo) && ! Utils.IsStringEmptyOrNull(value) &&
                    Utils.isValidCreditCard(m_creditCardNo) && Utils.isValidCreditCard(value) && value != m_creditCardNo))
                {
                    m_ccTokenNo = String.Empty;
                }
                m_creditCardNo = value;
            }
            
		}
        
		public string ExpDate
		{
			get { return m_expDate; } 
			set { m_expDate = value; }
		}
        
		public string CVVCode
		{
			get { return m_cvvCode; } 
			set { m_cvvCode = value; }
		}
        
		public string Address1
		{
			get { return m_address1; } 
			set { m_address1 = value; }
		}
        
		public string Address2
		{
			get { return m_address2; } 
			set { m_address2 = value; }
		}
        
		public string City
		{
			get { return m_city; } 
			set { m_city = value; }
		}
        
		public string State
		{
			get { return m_state; } 
			set { m_state = value; }
		}
        
		public string PostalCode
		{
			get { return m_postalCode; } 
			set { m_postalCode = value; }
		}
        
		public bool KeyedIn
		{
			get { return m_keyedIn; } 
			set { m_keyedIn = value; }
		}

		public string ApprovalCode
		{
			get { return m_approvalCode; } 
			set { m_approvalCode = value; }
		}
        
		public string ReferenceVal
		{
			get 
			{
				// A null reference value reads as an empty string; any other value is returned
				// unchanged.
				if ( m_referenceVal != null )
				{
					return m_referenceVal;
				}
				else
					return string.Empty;
			} 
			set { m_referenceVal = value; }
		}

        public string SwipeInfo
        {
            get { return m_swipeInfo; } 
            set { m_swipeInfo = value; }
        }
        
        public string CCLast4Digits
        {
            get { return m_ccLast4Digits; } 
            set { m_ccLast4Digits = value; }
        }
        
        public int TransactionType
        {
            get { return m_transactionType; } 
            set { m_transactionType = value; }
        }
        bool _updateBillInfo;
        public bool UpdateBillInfo
        {
            get { return _updateBillInfo; } 
            set { _updateBillInfo = value; }
        }
		public PaymentInfo()
		{
			
		}
        /// <summary>
        /// Delegates to the full constructor with null token and last-four digits, so CCTokenNo
        /// starts as null.
        /// </summary>
        public PaymentInfo(string nameOnCard, string creditCardNo, string expDate, string cvvCode,
            string address1, string address2, string city, string state, string postalCode,
            bool keyedIn, string approvalCode, string referenceVal, int transactionType)
            : this(nameOnCard, creditCardNo, expDate, cvvCode,address1,address2,city,state,postalCode,keyedIn,approvalCode,referenceVal,transactionType,null,null)
        {
        }
		public PaymentInfo(string nameOnCard, string creditCardNo, string expDate, string cvvCode, 
		string address1, string address2, string city, string state, string postalCode, 
		bool keyedIn, string approvalCode, string referenceVal,int transactionType,string ccToken,string ccLast4Digits) 
		{
			m_nameOnCard = nameOnCard;
            // Must come before CreditCardNo: with m_creditCardNo still null, a valid creditCardNo
            // then clears this token, while a non-card creditCardNo leaves it. For example, token
            // T with a valid card number ends with an empty token.
            CCTokenNo = ccToken;
            CreditCardNo = creditCardNo;
			m_expDate = expDate;
			m_cvvCode = cvvCode;
			m_address1 = address1;
			m_address2 = address2;
			m_city = city;
			m_state = state;
			m_postalCode = postalCode;
			m_keyedIn = keyedIn;
			m_approvalCode = approvalCode;
			m_referenceVal = referenceVal;	
            m_transactionType = transactionType;
            m_ccLast4Digits = ccLast4Digits;
		}
	}
}
