/*
 * Runs the pages' SQL through OleDb-typed objects: reads come back as an open reader or as the
 * first row's values as strings, and writes go through UpdateRecord with positional "?" parameters
 * that command binds in order. Every read or write opens its own connection: a reader's connection
 * closes when the reader does, and a write's connection is disposed when the write ends. Before
 * binding, the record helpers convert text fields to dates, integers or decimals, and they rebuild
 * FullStreet from its four parts with fullStreet.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;

/// <summary>
/// Data access for the site's pages: each call opens its own connection to the database named by
/// the connection string that the site entry put into the session.
/// </summary>
public class myDataAccess
{
    /// <summary>
    /// Kept only as text, so no connection stays open between calls.
    /// </summary>
    private String mConnectionString;

    public myDataAccess(String connectionString)
    {
        mConnectionString = connectionString;
    }

    // The reader's Close closes its connection.
    public OleDbDataReader myDataReader(String sql)
    {
        // The reader takes over this open connection, and CommandBehavior.CloseConnection ties the
        // connection to it, so a caller that never closes the reader leaves the connection open.
        OleDbConnection conn = new OleDbConnection(mConnectionString);
        conn.Open();
        try
        {
            return command(sql, conn).ExecuteReader(CommandBehavior.CloseConnection);
        }
        catch
        {
            // If the command fails before a reader exists, nothing else holds the connection, so
            // it is closed here and the original exception is rethrown.
            conn.Close();
            throw;
        }
    }

    // First column of the first row, "" when there is no row or it is NULL; trimmed when asked.
    public String getOneField(String sql, Boolean trim)
    {
        // One column is asked for, so index 0 always exists: it is "" when there is no row, and
        // DBNull's ToString also gives "".
        String mValue = getXXFields(sql, 1)[0];
        return trim ? mValue.Trim() : mValue;
    }

    // The first row's first count columns, each "" when there is no row.
    public String[] getXXFields(String sql, int count)
    {
        // Pre-filled so that a query with no row still returns count entries; for example, count 3
        // gives three empty strings.
        String[] mOut = Enumerable.Repeat("", count).ToArray();
        OleDbDataReader m = myDataReader(sql);
        if (m.Read())
        {
            for (int i = 0; i < count; i++)
            {
                mOut[i] = m[i].ToString();
            }
        }
        // Closing the reader also closes the connection that myDataReader opened.
        m.Close();
        return mOut;
    }

    /// <summary>
    /// The values bind to the "?" markers by position alone, so their order must match the SQL.
    /// Returns the number of rows affected, and the using block disposes the connection even when
    /// the command throws.
    /// </summary>
    public int UpdateRecord(String sql, params Object[] values)
    {
        using (OleDbConnection conn = new OleDbConnection(mConnectionString))
        {
            conn.Open();
            return command(sql, conn, values).ExecuteNonQuery();
        }
    }

    // The SQL literal of a date given as text, for the caller to place in its SQL.
    public String searchDate(String date)
    {
        // The text is parsed with the thread's current culture and throws FormatException if it
        // cannot be parsed. The result is always a quoted yyyy-MM-dd literal, whatever the input
        // format.
        return "'" + Convert.ToDateTime(date).ToString("yyyy-MM-dd") + "'";
    }

    public void updateLicenseRecordFull(String filter, String alarmNo, String lastName, String firstName, String middleName,
        String strNum, String strPrefix, String street, String suffix, String strDirection, String suite, String city, String state,
        String zip, String phone1, String phone2, String currentStatus, String locationType, String monitoredBy, String soldBy,
        String servicedBy, String installedBy, String email, String statusDate, String unused25, String lastUpdated, String unused27,
        String comments, String unused29, String unused30, String unused31, String unused32, String unused33, String unused34,
        String unused35, String unused36, String unused37, int unused38, int unused39, int unused40, int unused41, int unused42,
        int unused43, String unused44, String phoneLabels, String unused46, String unused47, String unused48, String unused49,
        String unused50, String unused51, String unused52, String unused53, int unused54, String changedBy)
    {
        // Both dates are converted before the command runs, so an unparsable StatusDate or
        // LastUpdated throws with no row changed. FullStreet is recomputed from the street parts
        // so it stays consistent with them. AlarmNo goes last to fill the WHERE marker.
        UpdateRecord("UPDATE ALARM_LICENSES SET LastName = ?, FirstName = ?, StrNum = ?, StrPrefix = ?, Street = ?, Suffix = ?, " +
            "StrDirection = ?, FullStreet = ?, Suite = ?, City = ?, State = ?, Zip = ?, Phone1 = ?, Phone2 = ?, CurrentStatus = ?, " +
            "LocationType = ?, MonitoredBy = ?, SoldBy = ?, ServicedBy = ?, InstalledBy = ?, email = ?, StatusDate = ?, " +
            "LastUpdated = ?, Comments = ?, PhoneLabels = ?, ChangedBy = ? WHERE AlarmNo = ?",
            lastName, firstName, strNum, strPrefix, street, suffix, strDirection, fullStreet(strPrefix, street, suffix, strDirection),
            suite, city, state, zip, phone1, phone2, currentStatus, locationType, monitoredBy, soldBy, servicedBy, installedBy, email,
            Convert.ToDateTime(statusDate), Convert.ToDateTime(lastUpdated), comments, phoneLabels, changedBy, alarmNo);
    }

    // An empty Person_ID names no row, so nothing is updated.
    public void updateRelatedName(String personID, String lastName, String firstName, String middleName, String strNum,
        String strPrefix, String street, String suffix, String strDirection, String suite, String city, String state, String zip,
        String phone1, String phone2, String phone3, String phone4, String email)
    {
        // This check must come before Convert.ToInt32 below, which would throw FormatException on
        // "".
        if (personID.Equals(""))
        {
            return;
        }
        // Person_ID is bound last, as an integer, to fill the WHERE marker.
        UpdateRecord("UPDATE ALARM_RELATED_NAMES SET LastName = ?, FirstName = ?, StrNum = ?, StrPrefix = ?, Street = ?, Suffix = ?, " +
            "StrDirection = ?, FullStreet = ?, Suite = ?, City = ?, State = ?, Zip = ?, Phone1 = ?, Phone2 = ?, Phone3 = ?, " +
            "Phone4 = ?, email = ? WHERE Person_ID = ?",
            lastName, firstName, strNum, strPrefix, street, suffix, strDirection, fullStreet(strPrefix, street, suffix, strDirection),
            suite, city, state, zip, phone1, phone2, phone3, phone4, email, Convert.ToInt32(personID));
    }

    public void addRelatedNameRecord(String filter, String alarmNo, String personType, String licType, String lastName,
        String firstName, String middleName, String strNum, String strPrefix, String street, String suffix, String strDirection,
        String suite, String city, String state, String zip, String phone1, String phone2, String phone3, String phone4,
        int unused21, String phoneLabels, String email, String unused24, String unused25, String unused26, String unused27,
        String unused28, String unused29, String unused30, String unused31, String unused32, int unused33, String unused34,
        String unused35, String unused36, String unused37, String unused38)
    {
        // Twenty-one values for twenty-one markers, in the same order as the column list.
        UpdateRecord("INSERT INTO ALARM_RELATED_NAMES (AlarmNo, PersonType, LicType, LastName, FirstName, StrNum, StrPrefix, " +
            "Street, Suffix, StrDirection, FullStreet, Suite, City, State, Zip, Phone1, Phone2, Phone3, Phone4, PhoneLabels, email) " +
            "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
            alarmNo, personType, licType, lastName, firstName, strNum, strPrefix, street, suffix, strDirection,
            fullStreet(strPrefix, street, suffix, strDirection), suite, city, state, zip, phone1, phone2, phone3, phone4,
            phoneLabels, email);
    }

    public void addActionRecord(String filter, String alarmNo, String licType, String actionType, String charge, String payment,
        String refund, String adjudication, Boolean unused9, String unused10, String unused11, int unused12, int unused13,
        int unused14, String unused15, String unused16, int unused17, String unused18, String comments, String unused20,
        String unused21, int unused22, int unused23, int unused24)
    {
        // ActionDate is today with no time part. Each amount goes through Convert.ToDecimal, so
        // empty or non-numeric text throws FormatException before the insert.
        UpdateRecord("INSERT INTO ALARM_ACTIONS (AlarmNo, LicType, ActionType, ActionDate, Charge, Payment, Refund, Adjudication, " +
            "Comments) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
            alarmNo, licType, actionType, DateTime.Today, Convert.ToDecimal(charge), Convert.ToDecimal(payment),
            Convert.ToDecimal(refund), Convert.ToDecimal(adjudication), comments);
    }

    public void addNotesRecord(String filter, String recipient, String subject, String reminderDate, String letterType,
        String noteDate, String notes, Boolean done)
    {
        // Done is stored as 1 or 0, not as a boolean.
        UpdateRecord("INSERT INTO ALARM_NOTES (Filter, Recipient, Subject, ReminderDate, LetterType, NoteDate, Notes, Done) " +
            "VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
            filter, recipient, subject, Convert.ToDateTime(reminderDate), letterType, Convert.ToDateTime(noteDate), notes,
            done ? 1 : 0);
    }

    // Appends a line to a notice already filed.
    public void updateNotesRecord(String autoCount1, String prevNotes, String line, String reminderDate, String recipient)
    {
        // The new text is prevNotes followed directly by line, with nothing inserted between them,
        // so the caller supplies any separator: "A" and "B" give "AB".
        UpdateRecord("UPDATE ALARM_NOTES SET Notes = ?, ReminderDate = ?, Recipient = ? WHERE AutoCount1 = ?",
            prevNotes + line, Convert.ToDateTime(reminderDate), recipient, Convert.ToInt32(autoCount1));
    }

    // Prefix, street, suffix and direction, as one street name.
    private static String fullStreet(String strPrefix, String street, String suffix, String strDirection)
    {
        // Empty parts are dropped so no double spaces appear: "N", "MAIN", "ST", "E" give "N MAIN
        // ST E", and "", "OAK", "", "" give "OAK". A null part throws on Equals.
        return String.Join(" ", new String[] { strPrefix, street, suffix, strDirection }.Where(s => !s.Equals("")));
    }

    private static OleDbCommand command(String sql, OleDbConnection conn, params Object[] values)
    {
        OleDbCommand cmd = new OleDbCommand(sql, conn);
        foreach (Object value in values)
        {
            // Every parameter gets the same name, "?", so the only link between a value and its
            // marker is the order in which the values were added.
            cmd.Parameters.AddWithValue("?", value);
        }
        return cmd;
    }
}
