using System;
using System.Data.OleDb;

/// <summary>
/// Audit trail: writes one ALARM_AUDIT row for each value that changed between rows read before
/// an update and the same rows read after it.
/// </summary>
public class myAuditTrail
{
    private myDataAccess data;

    public myAuditTrail(myDataAccess dataAccess)
    {
        data = dataAccess;
    }

    // before holds one Object[] of row values per row (null past the last); each is compared,
    // column by column, with the reader's row in the same place. The reader is closed.
    public void compareData(int unused, String filter, String alarmNo, String licType, String table, String changedBy,
        Object[] before, OleDbDataReader after)
    {
        try
        {
            for (int row = 0; after.Read(); row++)
            {
                Object[] mBefore = row < before.Length ? (Object[])before[row] : null;
                for (int i = 0; i < after.FieldCount; i++)
                {
                    String mOld = mBefore == null ? "" : mBefore[i].ToString();
                    String mNew = after[i].ToString();
                    if (!mOld.Equals(mNew))
                    {
                        data.UpdateRecord("INSERT INTO ALARM_AUDIT (AlarmNo, LicType, TableName, FieldName, OldValue, NewValue, " +
                            "ChangedBy, ChangeDate) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                            alarmNo, licType, table, after.GetName(i), mOld, mNew, changedBy, DateTime.Now);
                    }
                }
            }
        }
        finally
        {
            after.Close();
        }
    }
}
