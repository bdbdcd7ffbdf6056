-- Face-scan database (MariaDB): the pass records and persons SharedTdxPassRecord reads through MySqlFaceConnString.
CREATE TABLE tdx_person (
  id INT AUTO_INCREMENT,
  person_no VARCHAR(255),
  id_card VARCHAR(255),
  deleted_flag INT NOT NULL DEFAULT 0,
  PRIMARY KEY (id)
);
CREATE TABLE tdx_pass_record (
  id INT AUTO_INCREMENT,
  device_key VARCHAR(255),
  person_id INT,
  temperature VARCHAR(255),
  img_uri TEXT,
  PRIMARY KEY (id)
);
