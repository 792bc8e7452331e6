using System;
using System.Collections;



/// <summary>
/// Game server call used to validate receipts from the store platforms. Ensures the purchase was correct and that it was not double-redeemed.
/// </summary>
public class IAPReceiptValidator : GCServerCall
{

	protected const string STORE_PATH = "store.php";
	protected const string RECEIPT_KEY = "receipt";
	protected const string UUID_KEY = "uuid";
	protected const string TIMESTAMP_KEY = "timestamp";
	protected const string BUILD_KEY = "build";
	protected const string PLATFORM_KEY = "platform_id";
	protected const string PRODUCT_KEY = "product_id";
	protected const string CODE_KEY = "code";

	protected const string VERIFY_KEY = "verify";
	protected const string STATUS_KEY = "status";

	public enum Platforms
	{
		None = 0,
		Apple = 1,
		Google = 2,
		Amazon = 3
	}

	public enum VerificationCodes
	{
		Validated = 0,
		Invalidated = 42001,
		ProductMismath = 42012,
		ProviderServerUnreachable = 42004,
		ServerError = 42013,
		ValidationDisabled = 42009,
		UseCountExceeded = 42000
	}

	public IAPReceiptValidator(string receipt = null, string sku = null, Platforms platform = Platforms.None) : base( String.Empty, null, null )
	{
		if (receipt != null)
		{
			Receipt = receipt;
		}
		
		if (sku != null)
		{
			SKU = sku;
		}
		
		Platform = platform;
		
		ServerValidated = false;
		Valid = true;
		ServerCode = VerificationCodes.ValidationDisabled;
	}

	public string Receipt
	{
		get; set;
	}

	public string SKU
	{
		get; set;
	}

	public Platforms Platform
	{
		get; set;
	}

	public bool Valid
	{
		get; private set;
	}

	public bool ServerValidated
	{
		get; private set;
	}

	public VerificationCodes ServerCode
	{
		get; private set;
	}

	protected string Code
	{
		get; set;
	}


	public bool invoke_api_action()
	{
		if (string.IsNullOrEmpty(Receipt) ||
			string.IsNullOrEmpty(SKU) || 
		    Platform == Platforms.None)
		{
			return false;
		}
		
		Hashtable temp_hashtable = new Hashtable();
		temp_hashtable[RECEIPT_KEY] = Receipt;
		temp_hashtable[UUID_KEY] = DeviceUtilities.get_vendor_id();
		temp_hashtable[TIMESTAMP_KEY] = DateTimeUtilities.get_epoch_utc_timestamp();
		temp_hashtable[BUILD_KEY] = AppInfo.Instance.Version;
		temp_hashtable[PLATFORM_KEY] = (int)Platform;
		temp_hashtable[PRODUCT_KEY] = SKU;
		//for error-free data transfer; this code should remain unmodified from server to client; if it does, an error was made in transfer or transit
		//from a man-in-the-middle attack!
		temp_hashtable[CODE_KEY] = generate_code();
		
		m_server_data.Add(VERIFY_KEY, temp_hashtable);
		
		BaseUrl = BaseUrl + STORE_PATH;
		
		return (Connect());
	}

	protected string generate_code()
	{
        System.Text.StringBuilder temp_code = new System.Text.StringBuilder();
        temp_code.Append(DeviceUtilities.get_vendor_id());
        temp_code.Append(":" + DateTimeUtilities.get_epoch_utc_timestamp());

		Code = temp_code.ToString();

		return CryptoUtilities.gc_rc4_encrypt(CryptoUtilities.encrypt_key(), temp_code.ToString());
	}

	protected void call_finished()
	{
		if (m_call_finished != null)
		{
			m_call_finished(this);
		}
	}

	protected override void process_server_response(Hashtable ret_data)
	{
		ServerValidated = false;
		Valid = true;
		ServerCode = VerificationCodes.ServerError;

		// note that in this case, we are treating the failed server response as valid; if we have truly failed to validate, this should never throw an error.
		// important implications here revolve around the fact that PHP data transmission is essentially unreliable.
		if (ret_data.ContainsKey(ERROR_STR_KEY))
		{
			call_finished();
			return;
		}
		
		if (!(bool)ret_data[SUCCESS_KEY])
		{
			call_finished();
			return;
		}
		
		//grab our receipt data
		Hashtable table = ret_data[DATA_KEY] as Hashtable;
		if (!table.ContainsKey(VERIFY_KEY))
		{
			call_finished();
			return;
		}
		
		table = table[VERIFY_KEY] as Hashtable;
		if (table == null)
		{
			call_finished();
			return;
		}
		
		//make sure our result code was 'unadulterated'
		if (!table.ContainsKey(CODE_KEY))
		{
			call_finished();
			return;
		}
		
		string ret_code = table[CODE_KEY] as string;
		ret_code = CryptoUtilities.gc_rc4_decrypt(CryptoUtilities.encrypt_key(), ret_code);
		if (ret_code != Code)
		{
			call_finished();
			return;
		}
		
		//we've returned! grab our status and we're golden
		if (!table.ContainsKey(STATUS_KEY))
		{
			call_finished();
			return;
		}

		//Note that this is DOUBLE but must only have an integer component; if it doesn't we default to ServerError
		try
		{
			ServerCode = (VerificationCodes)System.Enum.Parse(typeof(VerificationCodes), ((double)table[STATUS_KEY]).ToString());
		} 
		catch (Exception)
		{
			ServerCode = VerificationCodes.ServerError;
		}
		
		switch ( ServerCode )
		{
		case VerificationCodes.Validated:
			ServerValidated = true;
			Valid = true;
			break;
			
		case VerificationCodes.ProviderServerUnreachable:
		case VerificationCodes.ValidationDisabled:
		case VerificationCodes.ServerError:
			ServerValidated = false;
			Valid = true;
			break;
			
		case VerificationCodes.UseCountExceeded:
		case VerificationCodes.Invalidated:
		case VerificationCodes.ProductMismath:
			ServerValidated = false;
			Valid = false;
			break;
			
		default:
			ServerValidated = false;
			Valid = true;
			break;
		}
		
		call_finished();
	}
}
