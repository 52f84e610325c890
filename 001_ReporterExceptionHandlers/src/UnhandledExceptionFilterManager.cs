/*
 * Maps numeric exception codes to symbolic names and exposes one static object that callers can
 * share as a lock target. The class keeps no instance state, so the constructor does nothing and
 * both useful members are static.
 */
using Microsoft.Win32;
using System.Windows.Forms;
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Security.Policy;

namespace ReporterExceptionHandlers
{
  public class UnhandledExceptionFilterManager
  {
	public UnhandledExceptionFilterManager()
	{
	}
	/// <summary>
	/// Created once when the class is initialized and never reassigned in this class, so every
	/// caller of SynchObject gets the same object, whether or not they hold an instance.
	/// </summary>
	static private object mSynchObject = new object();
	static public object SynchObject
	{
	  get
	  {
		return mSynchObject;
	  }
	}
  /// <summary>
  /// Every branch assigns a name, so the null start value is never returned. For example,
  /// 0xC0000094 matches its case and yields EXCEPTION_INT_DIVIDE_BY_ZERO.
  /// </summary>
  internal static string GetExceptionDescription(uint exceptionCode)
	{
	  string exceptionName = null;

	  switch (exceptionCode) {
		case 0xC0000005:
		  exceptionName = "EXCEPTION_ACCESS_VIOLATION";
		  break;
		case 0x80000002:
		  exceptionName = "EXCEPTION_DATATYPE_MISALIGNMENT";
		  break;
		case 0x80000003:
		  exceptionName = "EXCEPTION_BREAKPOINT";
		  break;
		case 0x80000004:
		  exceptionName = "EXCEPTION_SINGLE_STEP";
		  break;
		case 0x80000001:
		  exceptionName = "EXCEPTION_GUARD_PAGE";
		  break;
		case 0xC0000006:
		  exceptionName = "EXCEPTION_IN_PAGE_UploadData";
		  break;
		case 0xC0000008:
		  exceptionName = "EXCEPTION_INVALID_HANDLE";
		  break;
		case 0xC000001D:
		  exceptionName = "EXCEPTION_ILLEGAL_INSTRUCTION";
		  break;
		case 0xC0000025:
		  exceptionName = "EXCEPTION_NONCONTINUABLE_EXCEPTION";
		  break;
		case 0xC0000026:
		  exceptionName = "EXCEPTION_INVALID_DISPOSITION";
		  break;
		case 0xC000008C:
		  exceptionName = "EXCEPTION_ARRAY_BOUNDS_EXCEEDED";
		  break;
		case 0xC000008D:
		  exceptionName = "EXCEPTION_FLT_DENORMAL_OPERAND";
		  break;
		case 0xC000008E:
		  exceptionName = "EXCEPTION_FLT_DIVIDE_BY_ZERO";
		  break;
		case 0xC000008F:
		  exceptionName = "EXCEPTION_FLT_INEXACT_RESULT";
		  break;
		case 0xC0000090:
		  exceptionName = "EXCEPTION_FLT_INVALID_OPERATION";
		  break;
		case 0xC0000091:
		  exceptionName = "EXCEPTION_FLT_OVERFLOW";
		  break;
		case 0xC0000092:
		  exceptionName = "EXCEPTION_FLT_STACK_CHECK";
		  break;
		case 0xC0000093:
		  exceptionName = "EXCEPTION_FLT_UNDERFLOW";
		  break;
		case 0xC0000094:
		  exceptionName = "EXCEPTION_INT_DIVIDE_BY_ZERO";
		  break;
		case 0xC0000095:
		  exceptionName = "EXCEPTION_INT_OVERFLOW";
		  break;
		case 0xC0000096:
		  exceptionName = "EXCEPTION_PRIV_INSTRUCTION";
		  break;
		case 0xC00000FD:
		  exceptionName = "EXCEPTION_STACK_OVERFLOcW";
		  break;
		// Any code without a case, including zero, ends here and yields EXCEPTION_UNKNOWN.
		default:
		  exceptionName = "EXCEPTION_UNKNOWN";
		  break;
	  }

	  return exceptionName;
	}
  }
}
