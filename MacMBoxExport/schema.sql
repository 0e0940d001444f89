-- The progress database that MailboxExporter.FourOne/FourTwo/FourThree/FourFour open: the tables and
-- columns their SQL names. CreateDb runs this on a missing database file. The folders columns start
-- in the order FourTwo reads them (index, uidnext, totmess, messsaved, cmesssaved, messfailed, status).
CREATE TABLE root (ITERATOR INTEGER PRIMARY KEY, SOURCEFILE TEXT, sourceEmailAddresses TEXT, destination TEXT, destinationEmailAddress TEXT, sysId TEXT, location TEXT, uid TEXT);
CREATE TABLE folders (foldertableindex INTEGER PRIMARY KEY, uidnext INTEGER, totmess INTEGER, messsaved INTEGER, cmesssaved INTEGER, messfailed INTEGER, status INTEGER, fkey INTEGER, fname TEXT);
