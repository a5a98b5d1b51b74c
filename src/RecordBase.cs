/*
 * Shared record state: an int id and a count of body bytes remaining.
 */
namespace App.Core
{
	internal class RecordBase
	{
		/// <summary>
		/// Header size: the signature, id and length, three Int32 values.
		/// </summary>
		public static int MinRecordSize = 12;

		protected static int Signature = 2024219659;

		protected int RecordId;

		protected int RemainingBytes;

		public int Remaining
		{
			get
			{
				return this.RemainingBytes;
			}
		}

		public int Id
		{
			get
			{
				return this.RecordId;
			}
		}

		public RecordBase(int id)
		{
			this.RecordId = id;
		}
	}
}
