-- The tables of facturation.db as DB.cs reads and writes them (schema version dbMigration.LatestVersion).
-- dbMigration adds from here whatever table or column a database lacks. The shipped empty database is
-- made from it (in TeltaVel):
--   sqlite3 -cmd "PRAGMA page_size=1024" facturation.db < dbUpdates/schema.sql
--   sqlite3 facturation.db "INSERT INTO Settings (Name, Value) VALUES ('Version', '1')"
-- Numbers are REAL or INTEGER so that they come back as numbers whatever the user's culture.
CREATE TABLE IF NOT EXISTS Factures (id INTEGER PRIMARY KEY AUTOINCREMENT, NumFacture TEXT, Date TEXT, Type INTEGER, Paye TEXT, Currency TEXT, TauxTVA REAL, RefClient TEXT, Nom TEXT, Adresse TEXT, Pays TEXT, NumTVA TEXT, idClient INTEGER);
CREATE TABLE IF NOT EXISTS Produits (id INTEGER PRIMARY KEY AUTOINCREMENT, idFacture INTEGER, Libelle TEXT, Qty REAL, Prix REAL, TauxTVA REAL, Discount INTEGER);
CREATE TABLE IF NOT EXISTS clients (id INTEGER PRIMARY KEY AUTOINCREMENT, RefClient TEXT, Nom TEXT, Adresse TEXT, Pays TEXT, NumTVA TEXT, Tel TEXT, Email TEXT, Currency TEXT, TauxTVA REAL);
CREATE TABLE IF NOT EXISTS Settings (Name TEXT, Value TEXT);
