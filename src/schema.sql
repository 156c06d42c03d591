CREATE TABLE ReportOutputItemCustomize (ModuleType TEXT, OldCaption TEXT, Caption TEXT);
CREATE TABLE Options (Name TEXT, Data TEXT);
