-- Schema of the empty database bücherei.mdb, made by the build (see CALBELIXLib.csproj).
-- The database is an SQLite file opened through the OLE DB stand-in (stubs/OleDb), which maps
-- the declared types to Jet's: INTEGER -> Int32, BIT -> Boolean, CURRENCY -> Decimal,
-- DATETIME -> DateTime, TEXT and MEMO -> String. The columns are the ones Core.LoadDatabase
-- registers.

CREATE TABLE [schüler] (
    [ID] INTEGER PRIMARY KEY,
    [nummer] TEXT,
    [klasse] TEXT,
    [vorname] TEXT,
    [nachname] TEXT,
    [geburtsdatum] DATETIME,
    [teilnahme] BIT,
    [gefördert] BIT,
    [leistungsberechtigt] BIT,
    [strasse] TEXT,
    [ort] TEXT,
    [plz] TEXT,
    [telefon] TEXT,
    [email] TEXT,
    [bild] TEXT,
    [anrede_eltern] TEXT,
    [vorname_ezb] TEXT,
    [nachname_ezb] TEXT,
    [strasse_ezb] TEXT,
    [plz_ezb] TEXT,
    [ort_ezb] TEXT,
    [telefon_ezb] TEXT,
    [email_ezb] TEXT,
    [auswahl] BIT
);

CREATE TABLE [bücher] (
    [ID] INTEGER PRIMARY KEY,
    [nummer] TEXT,
    [kategorie] TEXT,
    [standort] TEXT,
    [titel] TEXT,
    [autor] TEXT,
    [verlag] TEXT,
    [isbn] TEXT,
    [neupreis] CURRENCY,
    [leihpreis] CURRENCY,
    [signatur] TEXT,
    [zustand] TEXT,
    [anschaffungsdatum] DATETIME,
    [bestand] INTEGER,
    [anzahl_ausgeliehen] INTEGER,
    [medienart] TEXT,
    [einband] TEXT,
    [erschienen] TEXT,
    [bild] TEXT,
    [notiz] MEMO,
    [seiten] TEXT,
    [auflage] TEXT,
    [ausleihstatus] INTEGER,
    [schlagwort] TEXT,
    [historie] MEMO,
    [auswahl] BIT
);

CREATE TABLE [leihstatus] (
    [ID] INTEGER PRIMARY KEY,
    [schülernummer] TEXT,
    [buchnummer] TEXT,
    [ausleihdatum] DATETIME,
    [rückgabedatum] DATETIME,
    [paket] TEXT,
    [paketpreis] CURRENCY
);

CREATE TABLE [historie] (
    [ID] INTEGER PRIMARY KEY,
    [nummer] TEXT,
    [kategorie] TEXT,
    [standort] TEXT,
    [titel] TEXT,
    [autor] TEXT,
    [verlag] TEXT,
    [isbn] TEXT,
    [neupreis] CURRENCY,
    [leihpreis] CURRENCY,
    [signatur] TEXT,
    [zustand] TEXT,
    [anschaffungsdatum] DATETIME,
    [bestand] INTEGER,
    [anzahl_ausgeliehen] INTEGER,
    [medienart] TEXT,
    [einband] TEXT,
    [erschienen] TEXT,
    [bild] TEXT,
    [notiz] MEMO,
    [seiten] TEXT,
    [auflage] TEXT,
    [ausleihstatus] INTEGER,
    [schlagwort] TEXT,
    [historie] MEMO,
    [auswahl] BIT,
    [löschdatum] DATETIME
);

-- The loans with pupil and title, as the rent table shows them. Changes of paket and of the
-- two dates go back to leihstatus.
CREATE VIEW [ausgeliehen] AS
    SELECT l.[ID] AS [ID], l.[paket] AS [paket], s.[klasse] AS [klasse],
           s.[vorname] AS [vorname], s.[nachname] AS [nachname], b.[titel] AS [titel],
           l.[ausleihdatum] AS [ausleihdatum], l.[rückgabedatum] AS [rückgabedatum]
    FROM [leihstatus] l
    INNER JOIN [schüler] s ON s.[nummer] = l.[schülernummer]
    INNER JOIN [bücher] b ON b.[nummer] = l.[buchnummer];

CREATE TRIGGER [ausgeliehen_update] INSTEAD OF UPDATE ON [ausgeliehen]
BEGIN
    UPDATE [leihstatus]
    SET [paket] = NEW.[paket], [ausleihdatum] = NEW.[ausleihdatum], [rückgabedatum] = NEW.[rückgabedatum]
    WHERE [ID] = OLD.[ID];
END;
