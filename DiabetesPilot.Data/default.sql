-- The template of every new data file: default.dpd is made from this file with
--   rm -f default.dpd && sqlite3 default.dpd < default.sql
-- It is a current (V4) file: the four tables with modtime, source and ServingDesc, the
-- preferences, a few categories and a few standard foods (NDBID not 0) in two groups.
-- The keys are AUTOINCREMENT, so IDs the file assigns never repeat those of the template.
CREATE TABLE RecData (
    RecID INTEGER PRIMARY KEY AUTOINCREMENT,
    TimeField DATETIME,
    ValueField DOUBLE,
    Type VARCHAR(20),
    Label VARCHAR(50),
    Note TEXT,
    CatID SMALLINT,
    RecPos INTEGER,
    AttribArchive BOOLEAN,
    AttribDelete BOOLEAN,
    AttribNew BOOLEAN,
    AttribPrivate BOOLEAN,
    AttribUpdate BOOLEAN,
    modtime DATETIME,
    source VARCHAR(255));
CREATE INDEX RecData_modtime ON RecData (modtime);
CREATE INDEX RecData_source ON RecData (source);

CREATE TABLE Foods (
    RecID INTEGER PRIMARY KEY AUTOINCREMENT,
    ParentCat SMALLINT,
    ChildCat SMALLINT,
    NDBID INTEGER,
    Calories DOUBLE, FatCal DOUBLE, TotFat DOUBLE, SatFat DOUBLE, Cholesterol DOUBLE, Sodium DOUBLE,
    Carbs DOUBLE, Fiber DOUBLE, Sugars DOUBLE, Protein DOUBLE,
    Reserved1 DOUBLE, Reserved2 DOUBLE, Reserved3 DOUBLE, Reserved4 DOUBLE,
    FoodDesc VARCHAR(254),
    CatID SMALLINT,
    RecPos INTEGER,
    AttribArchive BOOLEAN,
    AttribDelete BOOLEAN,
    AttribNew BOOLEAN,
    AttribPrivate BOOLEAN,
    AttribUpdate BOOLEAN,
    modtime DATETIME,
    source VARCHAR(255),
    ServingDesc VARCHAR(255));
CREATE INDEX Foods_modtime ON Foods (modtime);
CREATE INDEX Foods_source ON Foods (source);

CREATE TABLE Categories (
    CatID SMALLINT PRIMARY KEY,
    CatName VARCHAR(20),
    CatChanged BOOLEAN,
    SortOrder INTEGER);

CREATE TABLE Meals (
    RecKey INTEGER PRIMARY KEY AUTOINCREMENT,
    RecID INTEGER,
    ParentCat SMALLINT,
    ChildCat SMALLINT,
    NDBID INTEGER,
    Calories DOUBLE, FatCal DOUBLE, TotFat DOUBLE, SatFat DOUBLE, Cholesterol DOUBLE, Sodium DOUBLE,
    Carbs DOUBLE, Fiber DOUBLE, Sugars DOUBLE, Protein DOUBLE,
    Reserved1 DOUBLE, Reserved2 DOUBLE, Reserved3 DOUBLE, Reserved4 DOUBLE,
    FoodDesc VARCHAR(254),
    Servings DOUBLE,
    ServingDesc VARCHAR(255));

CREATE TABLE Preferences (
    PrefName VARCHAR(50) PRIMARY KEY,
    PrefVal TEXT);

INSERT INTO Categories VALUES (0, 'Unfiled', 0, 0);
INSERT INTO Categories VALUES (1, 'Breakfast', 0, 1);
INSERT INTO Categories VALUES (2, 'Lunch', 0, 2);
INSERT INTO Categories VALUES (3, 'Dinner', 0, 3);
INSERT INTO Categories VALUES (4, 'Snack', 0, 4);

-- Groups have ParentCat -1 and their group ID in ChildCat; foods have ChildCat 0.
INSERT INTO Foods (RecID, ParentCat, ChildCat, NDBID, Calories, FatCal, TotFat, SatFat, Cholesterol, Sodium, Carbs, Fiber, Sugars, Protein, Reserved1, Reserved2, Reserved3, Reserved4, FoodDesc, CatID, RecPos, AttribArchive, AttribDelete, AttribNew, AttribPrivate, AttribUpdate, ServingDesc) VALUES
    (1, -1, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 'Fruits', 0, 0, 0, 0, 0, 0, 0, ''),
    (2, 100, 0, 9003, 95, 3, 0.3, 0.1, 0, 2, 25, 4.4, 19, 0.5, 0, 0, 0, 0, 'Apple', 0, 1, 0, 0, 0, 0, 0, '1 medium'),
    (3, 100, 0, 9040, 105, 3.5, 0.4, 0.1, 0, 1, 27, 3.1, 14, 1.3, 0, 0, 0, 0, 'Banana', 0, 2, 0, 0, 0, 0, 0, '1 medium'),
    (4, -1, 101, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 'Breads', 0, 3, 0, 0, 0, 0, 0, ''),
    (5, 101, 0, 18075, 81, 10, 1.1, 0.2, 0, 146, 13.8, 1.9, 1.4, 4, 0, 0, 0, 0, 'Bread, whole-wheat', 0, 4, 0, 0, 0, 0, 0, '1 slice');
