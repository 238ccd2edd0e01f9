-- Tables of the service (MariaDB). Created only where missing, so a restart keeps the data.

CREATE TABLE IF NOT EXISTS tblCountry (
    CountryId INT AUTO_INCREMENT PRIMARY KEY,
    CountryName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblState (
    StateId INT AUTO_INCREMENT PRIMARY KEY,
    CountryId INT NOT NULL,
    StateName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblCity (
    CityId INT AUTO_INCREMENT PRIMARY KEY,
    StateId INT NOT NULL,
    CityName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblFAQ (
    FAQId INT AUTO_INCREMENT PRIMARY KEY,
    Question TEXT NOT NULL,
    Answer TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblCMS (
    CMSId INT PRIMARY KEY,
    CMSContent TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblContactUs (
    ContactUsId INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(200),
    EmailId VARCHAR(200),
    ContactNo VARCHAR(50),
    Subject VARCHAR(500),
    Message TEXT,
    IsCurrentUser INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    EndDate DATETIME NULL
);

CREATE TABLE IF NOT EXISTS tblAppConfiguration (
    AppConfigurationId INT PRIMARY KEY,
    DailyFriendRequest INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblEmailTemplate (
    EmailTemplateId INT PRIMARY KEY,
    EmailTemplateType INT NOT NULL,
    EmailTemplate TEXT NOT NULL
);

-- The two settings rows the code reads.
INSERT IGNORE INTO tblAppConfiguration (AppConfigurationId, DailyFriendRequest) VALUES (1, 10);
INSERT IGNORE INTO tblEmailTemplate (EmailTemplateId, EmailTemplateType, EmailTemplate)
VALUES (1, 2, '<p>Please verify your e-mail address: <a href="@@verifylink@@">@@verifylink@@</a></p>');
