-- Tables of the alarm-permit site, with sample rows; loading it again starts them anew.
-- The pages join text with +, as SQL Server does.
SET client_min_messages = warning;
DROP OPERATOR IF EXISTS + (text, text);
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

DROP TABLE IF EXISTS ALARM_LICENSES, ALARM_RELATED_NAMES, ALARM_COMPANIES, ALARM_RESPONSES, ALARM_ACTIONS,
  ALARM_NOTES, ALARM_AUDIT, LU2_LICENSE_FEE;

CREATE TABLE ALARM_LICENSES (AlarmNo text PRIMARY KEY, LastName text, FirstName text, StrNum text, StrPrefix text,
  Street text, Suffix text, StrDirection text, FullStreet text, Suite text, City text, State text, Zip text, email text,
  Phone1 text, Phone2 text, Comments text, LocationType text, CurrentStatus text, StatusDate date, LastUpdated date,
  MonitoredBy text, SoldBy text, ServicedBy text, InstalledBy text, PhoneLabels text, ChangedBy text,
  Custom1 text, Custom2 text, Custom3 text, Custom4 text, Custom5 text, Custom6 text);
CREATE TABLE ALARM_RELATED_NAMES (Person_ID serial PRIMARY KEY, AlarmNo text, LicType text, PersonType text,
  LastName text, FirstName text, StrNum text, StrPrefix text, Street text, Suffix text, StrDirection text,
  FullStreet text, Suite text, City text, State text, Zip text, email text, Phone1 text, Phone2 text, Phone3 text,
  Phone4 text, PhoneLabels text, ID1 text, ID2 text, ID1Caption text, ID2Caption text);
CREATE TABLE ALARM_COMPANIES (AlarmNo text PRIMARY KEY, CompanyName text);
CREATE TABLE ALARM_RESPONSES (AlarmNo text, ResponseDate date, IgnoreAlarm smallint DEFAULT 0);
CREATE TABLE ALARM_ACTIONS (AlarmNo text, LicType text, ActionType text, ActionDate date, Charge numeric(10,2) DEFAULT 0,
  Payment numeric(10,2) DEFAULT 0, Refund numeric(10,2) DEFAULT 0, Adjudication numeric(10,2) DEFAULT 0, Comments text);
CREATE TABLE ALARM_NOTES (AutoCount1 serial PRIMARY KEY, Filter text, Recipient text, Subject text, ReminderDate date,
  LetterType text, NoteDate date, Notes text, Done smallint DEFAULT 0);
CREATE TABLE ALARM_AUDIT (AlarmNo text, LicType text, TableName text, FieldName text, OldValue text, NewValue text,
  ChangedBy text, ChangeDate timestamp);
CREATE TABLE LU2_LICENSE_FEE (LicenseType text PRIMARY KEY, NeedFirstName smallint);

INSERT INTO LU2_LICENSE_FEE VALUES ('RES', 1), ('COM', 0);
INSERT INTO ALARM_COMPANIES VALUES ('9001', 'ACME ALARM'), ('9002', 'SAFE HOME SECURITY'),
  ('9003', 'NORTH - (24H) MONITORING');

INSERT INTO ALARM_LICENSES (AlarmNo, LastName, FirstName, StrNum, StrPrefix, Street, Suffix, StrDirection, FullStreet,
  Suite, City, State, Zip, email, Phone1, Phone2, Comments, LocationType, CurrentStatus, MonitoredBy, SoldBy, ServicedBy,
  InstalledBy, Custom1) VALUES
  ('1001', 'SMITH', 'JANE', '120', 'N', 'MAIN', 'ST', 'E', 'N MAIN ST E', 'APT 2', 'SPRINGFIELD', 'IL', '62701',
   'jane@example.com', '555-0100', '555-0101', 'Dog in yard', 'RES', 'Active', '9001', '9002', '', '9003', 'GATE 42'),
  ('1002', 'CORNER BAKERY', '', '7', '', 'ELM', '', '', 'ELM', '', 'SPRINGFIELD', 'IL', '62702',
   'bakery@example.com', '555-0200', '', '', 'COM', 'Active', '', '', '', '', '');
INSERT INTO ALARM_RELATED_NAMES (AlarmNo, LicType, PersonType, LastName, FirstName, StrNum, Street, FullStreet, City,
  State, Zip, email, Phone1, ID1, ID1Caption) VALUES
  ('1001', 'AR', 'Responsible Party', 'SMITH', 'JOHN', '45', 'OAK', 'OAK', 'SPRINGFIELD', 'IL', '62703',
   'john@example.com', '555-0110', 'D1234567', 'Driver License'),
  ('1001', 'AR', 'Contact', 'DOE', 'RICHARD', '9', 'PINE', 'PINE', 'SPRINGFIELD', 'IL', '62704',
   'rdoe@example.com', '555-0120', NULL, NULL),
  ('1002', 'AR', 'Responsible Party', 'BAKER', 'ANN', '7', 'ELM', 'ELM', 'SPRINGFIELD', 'IL', '62702',
   'ann@example.com', '555-0210', NULL, NULL);
INSERT INTO ALARM_RESPONSES VALUES ('1001', '2026-03-02', 0), ('1001', '2026-05-14', 0), ('1001', '2026-06-01', 1);
INSERT INTO ALARM_ACTIONS (AlarmNo, LicType, ActionType, ActionDate, Charge, Payment, Refund, Adjudication) VALUES
  ('1001', 'AR', 'False Alarm Fee', '2026-03-10', 100, 60, 10, 20),
  ('1001', 'AR', 'False Alarm Fee', '2026-05-20', 50, 0, 0, 0),
  ('1001', 'AR', 'Payment', '2026-06-05', 0, 25, 0, 0);
